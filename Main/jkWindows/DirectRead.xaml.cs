/*
 * Sets an upper and a lower limit, each a decimal with a unit from RUnitTypes, and sends each one
 * to the device. On load both unit combo boxes get a placeholder at index 0 followed by the enum
 * entries. The saved values and units from the Com section of AppConfig are then restored. Each
 * button checks its text box and combo box, saves the raw text and unit to config, builds a
 * command and hands it to ComHelper.Send. Both text boxes use the shared EventHelper input filter
 * and clipboard block.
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
    /// DirectRead.xaml 的交互逻辑
    /// </summary>
    public partial class DirectRead : CustomWindow
    {
        public DirectRead()
        {
            InitializeComponent();
        }

        private void DirectRead_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                // Load failures are shown and logged, and the window stays open with whatever
                // controls were already filled.
                MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                Log4NetHelper.Error("DirectRead.DirectRead_OnLoaded", ex);
            }
        }

        private void Max_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(MaxBox.Text))
                    throw new CustomException("没有输入上限值");
                // Index 0 is the placeholder added by BindComboBox and -1 means nothing is
                // selected, so any index of 0 or less means no unit was chosen.
                if (MaxComboBox.SelectedIndex <= 0)
                    throw new CustomException("没有选择单位");
                EnumModel model = MaxComboBox.SelectedItem as EnumModel;
                // An item that is not an EnumModel ends the click silently, and nothing is saved
                // or sent.
                if (model == null)
                    return;
                // A parse failure here, or any failure while saving or sending, falls to the
                // general catch and shows the generic failure warning.
                decimal max = decimal.Parse(MaxBox.Text);
                byte unit = (byte)model.Value;
                // The raw text is saved rather than the parsed decimal, so the box shows exactly
                // what was typed when the window reopens. Config is written before sending, so a
                // failed send still keeps the new values.
                ConfigHelper<AppConfig>.Instance.Com.DirectReadMax_Value = MaxBox.Text;
                ConfigHelper<AppConfig>.Instance.Com.DirectReadMax_Unit = unit;
                var cmd = Command.SetResistanceMax(max, unit);
                Helpers.ComHelper.Send(cmd);
            }
            catch (CustomException exception)
            {
                // CustomException carries a validation message meant for the user; other
                // exceptions show fixed text instead.
                MessageBox.Show(exception.Message, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception exception)
            {
                MessageBox.Show("设置失败", "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Same steps as Max_OnClick, for the lower limit, with the Min controls, the Min config
        /// fields and Command.SetResistanceMin.
        /// </summary>
        private void Min_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(MinBox.Text))
                    throw new CustomException("没有输入下限值");
                if (MinComboBox.SelectedIndex <= 0)
                    throw new CustomException("没有选择单位");
                EnumModel model = MinComboBox.SelectedItem as EnumModel;
                if (model == null)
                    return;
                decimal min = decimal.Parse(MinBox.Text);
                byte unit = (byte)model.Value;
                ConfigHelper<AppConfig>.Instance.Com.DirectReadMin_Value = MinBox.Text;
                ConfigHelper<AppConfig>.Instance.Com.DirectReadMin_Unit = unit;
                var cmd = Command.SetResistanceMin(min, unit);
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
            // The items must be bound before the saved unit is applied, because selecting by text
            // needs them in place.
            BindComboBox();
            ComConfig config = ConfigHelper<AppConfig>.Instance.Com;
            MaxBox.Text = config.DirectReadMax_Value;
            // A saved unit of 0xFF leaves the placeholder selected. Any other value is turned into
            // its description, and setting ComboBox.Text selects the item that displays that text.
            if (config.DirectReadMax_Unit != 0xFF)
            {
                string max = EnumHelper.GetEnumDescriptionByValue(config.DirectReadMax_Unit, typeof(RUnitTypes));
                MaxComboBox.Text = max;
            }
            MinBox.Text = config.DirectReadMin_Value;
            if (config.DirectReadMin_Unit != 0xFF)
            {
                string min = EnumHelper.GetEnumDescriptionByValue(config.DirectReadMin_Unit, typeof(RUnitTypes));
                MinComboBox.Text = min;
            }
        }

        private void BindComboBox()
        {
            var list = EnumHelper.GetEnums(typeof(RUnitTypes));
            list.Insert(0, new EnumModel() { Value = 0, Text = "请选择" });
            MaxComboBox.SelectedValuePath = "Value";
            MaxComboBox.DisplayMemberPath = "Text";
            // Both combo boxes use the same list instance as ItemsSource, and each still keeps its
            // own selection.
            MaxComboBox.ItemsSource = list;
            MaxComboBox.SelectedIndex = 0;
            MinComboBox.SelectedValuePath = "Value";
            MinComboBox.DisplayMemberPath = "Text";
            MinComboBox.ItemsSource = list;
            MinComboBox.SelectedIndex = 0;
        }
    }
}
