/*
 * Sets a single nominal value, a decimal with a unit from RUnitTypes, and sends it to the device.
 * On load the unit combo box gets a placeholder at index 0 followed by the enum entries. The saved
 * value and unit from AppConfig's Com section are then restored. The button checks the input,
 * saves the raw text and unit, builds the command with Command.SetNorminal and sends it through
 * ComHelper.Send.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sollazo.Comms;
using sollazo.Helpers;
using sollazo.Models;
using sollazo.Models.Enums;
using sollazo.Models.Models;

namespace Main.jkWindows
{
    /// <summary>
    /// Norminal.xaml 的交互逻辑
    /// </summary>
    public partial class Norminal : CustomWindow
    {
        public Norminal()
        {
            InitializeComponent();
        }

        private void Norminal_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                Log4NetHelper.Error("Norminal.Norminal_OnLoaded", ex);
            }
        }


        private void Set_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(NorminalBox.Text))
                    throw new CustomException("没有输入标称值");
                // Index 0 is the placeholder and -1 means nothing is selected, so either one stops
                // the click with a warning.
                if (NorminalComboBox.SelectedIndex <= 0)
                    throw new CustomException("没有选择单位");
                EnumModel model = NorminalComboBox.SelectedItem as EnumModel;
                // A non-EnumModel item ends the click silently, and nothing is saved or sent.
                if (model == null)
                    return;
                // Text the filter let through but decimal.Parse rejects ends in the general catch,
                // which shows a generic warning.
                decimal norminal = decimal.Parse(NorminalBox.Text);
                byte unit = (byte)model.Value;
                // The raw text is stored so the box shows exactly what was typed when the window
                // reopens. Saving comes before sending, so the value is kept even if the send
                // fails.
                ConfigHelper<AppConfig>.Instance.Com.Norminal_Value = NorminalBox.Text;
                ConfigHelper<AppConfig>.Instance.Com.Norminal_Unit = unit;
                var cmd = Command.SetNorminal(norminal, unit);
                Helpers.ComHelper.Send(cmd);
            }
            catch (CustomException exception)
            {
                MessageBox.Show(exception.Message, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception exception)
            {
                MessageBox.Show("设置失败", "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void TextBox_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Helpers.EventHelper.TextBoxForbiddenCutPasteCopy_OnCanExecute(sender, e);
        }

        private void TextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Helpers.EventHelper.TextBoxValueVerify_OnPreviewTextInput(sender, e);
        }


        private void Init()
        {
            InitControl();
        }

        private void InitControl()
        {
            // Binding has to run first, because restoring the unit selects an item by its
            // displayed text.
            BindComboBox();
            ComConfig config = ConfigHelper<AppConfig>.Instance.Com;
            NorminalBox.Text = config.Norminal_Value;
            // 0xFF marks that no unit is saved, and the placeholder then stays selected.
            if (config.Norminal_Unit != 0xFF)
            {
                string unit = EnumHelper.GetEnumDescriptionByValue(config.Norminal_Unit, typeof(RUnitTypes));
                NorminalComboBox.Text = unit;
            }
        }

        private void BindComboBox()
        {
            var list = EnumHelper.GetEnums(typeof(RUnitTypes));
            list.Insert(0, new EnumModel() { Value = 0, Text = "请选择" });
            NorminalComboBox.SelectedValuePath = "Value";
            NorminalComboBox.DisplayMemberPath = "Text";
            NorminalComboBox.ItemsSource = list;
            NorminalComboBox.SelectedIndex = 0;
        }
    }
}
