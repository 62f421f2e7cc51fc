/*
 * Hooks the application's startup, exit and unhandled UI-thread exception events in the
 * constructor. Startup configures log4net from XML, exit calls ConfigHelper<AppConfig>.Save and
 * logs any failure, and dispatcher exceptions go to Log4NetHelper.Error.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using sollazo.Helpers;

namespace Main {
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application {
        public App() {
            this.Startup += this.App_Startup;
            this.Exit += this.App_Exit;
            this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            try {
                Log4NetHelper.Error("App.App_DispatcherUnhandledException", e.Exception);
                // Marking the exception handled keeps WPF from ending the process; the empty catch
                // keeps a failing log call inside this handler.
                e.Handled = true;
            }
            catch (Exception) {
            }
        }

        private void App_Exit(object sender, ExitEventArgs e) {
            try {
                ConfigHelper<AppConfig>.Save();
            }
            catch (Exception ex) {
                Log4NetHelper.Error("App.App_Exit", ex);
            }
        }

        private void App_Startup(object sender, StartupEventArgs e) {
            log4net.Config.XmlConfigurator.Configure();
        }
    }
}
