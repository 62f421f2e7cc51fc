/*
 * Login window that compares the typed user name and password with values from AppSettingsHelper
 * and, on a match, hides itself and shows MainWindow modally. The button and the Enter key both
 * reach LoginApp; CustomException shows as a warning, anything else as an error.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using sollazo.Helpers;
using sollazo.Models;

namespace Main {
    public partial class Login {

        public Login() {
            this.InitializeComponent();
        }

        private void Login_OnLoaded(object sender, RoutedEventArgs e) {
            PwdBox.Focus();
        }

        /// <summary>
        /// DragMove needs the left button held, so the window moves only while it is pressed.
        /// </summary>
        private void Login_OnMouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                DragMove();
            }
        }

        private void Login_OnClick(object sender, RoutedEventArgs e) {
            try {
                this.LoginApp();
            }
            catch (CustomException exception) {
                MessageBox.Show(exception.Message, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception exception) {
                MessageBox.Show(exception.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Exit_OnClick(object sender, RoutedEventArgs e) {
            Application.Current.Shutdown();
        }

        private void CheckLogin() {
            var userName = UserNameBox.Text;
            var password = PwdBox.Password;
            if (string.IsNullOrEmpty(userName)) {
                throw new CustomException("没有填写用户名");
            }
            if (string.IsNullOrEmpty(password)) {
                throw new CustomException("没有填写密码");
            }
        }

        private void LoginApp() {
            this.CheckLogin();
            string userName = UserNameBox.Text.ToLower();
            string password = PwdBox.Password;
            // User names match case-insensitively because both sides are lowered, so "Admin"
            // matches a stored "admin"; the password compares the MD5Encrypt64 result of the typed
            // text with the stored string unchanged.
            string name = AppSettingsHelper.UserName("").ToLower();
            string pw = AppSettingsHelper.Password("");
            string enPassword = UtilHelper.MD5Encrypt64(password);
            // The user name is checked before the password, and only the field that failed is
            // cleared and refocused.
            if (name != userName) {
                UserNameBox.Clear();
                UserNameBox.Focus();
                throw new CustomException("用户名不正确");
            }

            if (pw != enPassword) {
                PwdBox.Clear();
                PwdBox.Focus();
                throw new CustomException("密码不正确");
            }
            // ShowDialog blocks until MainWindow closes, then the whole application shuts down
            // instead of returning to login.
            var win = new MainWindow();
            win.Owner = this;
            this.Hide();
            win.ShowDialog();
            Application.Current.Shutdown();
        }

        private void Login_OnKeyUp(object sender, KeyEventArgs e) {
            try {
                if (e.Key != Key.Return) {
                    return;
                }
                // Enter in the user name box only moves focus to the password box; from the
                // password box or the button it tries to log in.
                if (UserNameBox.IsFocused) {
                    PwdBox.Focus();
                }
                else if (PwdBox.IsFocused || LoginButton.IsFocused) {
                    this.LoginApp();
                }
            }
            catch (CustomException exception) {
                MessageBox.Show(exception.Message, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception exception) {
                MessageBox.Show(exception.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
