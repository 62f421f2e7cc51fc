/*
 * Sets an upper and a lower percentage limit, plain decimals without a unit, and sends each one to
 * the device. On load both text boxes are filled from the saved Com config. Each button checks
 * that its box is not empty, parses it and saves the raw text. It then builds the command with
 * Command.SetPercentageMax or SetPercentageMin and sends it through ComHelper.Send. The text boxes
 * share EventHelper's six-character, two-decimal filter and clipboard block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sollazo.Helpers;
using sollazo.Models;

namespace Main.jkWindows
{
    /// <summary>
    /// Percentage.xaml 的交互逻辑
    /// </summary>
    public partial class Percentage : CustomWindow
    {
        public Percentage()
        {
            InitializeComponent();
        }

        private void Percentage_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                Log4NetHelper.Error("Percentage.Percentage_OnLoaded", ex);
            }
        }

        private void Max_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty box gives a specific warning, while a box that decimal.Parse rejects
                // falls to the generic failure warning below.
                if (string.IsNullOrEmpty(MaxBox.Text))
                    throw new CustomException("没有输入上限值");
                decimal max = decimal.Parse(MaxBox.Text);
                // Stored as typed, and stored before the send, so a failed send still updates the
                // saved value.
                ConfigHelper<AppConfig>.Instance.Com.PercentageMax_Value = MaxBox.Text;
                var cmd = sollazo.Comms.Command.SetPercentageMax(max);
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

        /// <summary>
        /// Same steps as Max_OnClick, for the lower limit, with MinBox, PercentageMin_Value and
        /// Command.SetPercentageMin.
        /// </summary>
        private void Min_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(MinBox.Text))
                    throw new CustomException("没有输入下限值");
                decimal min = decimal.Parse(MinBox.Text);
                ConfigHelper<AppConfig>.Instance.Com.PercentageMin_Value = MinBox.Text;
                var cmd = sollazo.Comms.Command.SetPercentageMin(min);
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
            // No combo box is bound here, because percentages carry no unit.
            ComConfig config=ConfigHelper<AppConfig>.Instance.Com;
            MaxBox.Text = config.PercentageMax_Value;
            MinBox.Text = config.PercentageMin_Value;

        }
    }
}
