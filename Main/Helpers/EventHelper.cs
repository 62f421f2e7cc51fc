/*
 * Holds shared WPF handlers that window code-behind forwards its text-box events to. The
 * text-input filter builds the text as it would read after the keystroke replaces the current
 * selection. It accepts the keystroke only if that text has at most six characters, at most two
 * digits after the first '.', and parses as a decimal. The other handler disables the command it
 * is attached to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sollazo.Helpers;

namespace Main.Helpers
{
    public class EventHelper
    {
        public static void TextBoxValueVerify_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                int start = textBox.SelectionStart;//光标开始位置
                int count = textBox.SelectionLength;//选中的字符长度
                string text = textBox.Text;
                // E.g. "12.3" with the caret at 4 and nothing selected plus "4" gives "12.34",
                // which is accepted; typing "5" next gives "12.345", which is rejected for three
                // decimals.
                string newStr = text.Substring(0, start) + e.Text + text.Substring(start + count);
                if (newStr.Length > 6) //限制位数
                {
                    e.Handled = true;
                    return;
                }
                var index = newStr.IndexOf(".");
                if (index >= 0)
                {
                    string floatStr = newStr.Substring(index + 1);
                    if (floatStr.Length > 2)//限制小数位数
                    {
                        e.Handled = true;
                        return;
                    }
                }
                decimal d = 0;
                if (!decimal.TryParse(newStr, out d))
                {
                    e.Handled = true;
                    return;
                }
            }
            catch
            {
                // Any exception, such as a sender that is not a TextBox, also blocks the
                // keystroke.
                e.Handled = true;
            }

        }

        public static void TextBoxForbiddenCutPasteCopy_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Pasted text does not raise PreviewTextInput, so disabling cut, copy and paste keeps
            // the input filter's limits in force.
            e.CanExecute = false;
            e.Handled = true;
        }
    }
}
