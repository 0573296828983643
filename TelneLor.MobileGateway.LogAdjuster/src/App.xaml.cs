using System;
using System.Windows;
using System.Windows.Threading;

namespace TelneLor.MobileGateway.LogAdjuster
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            //just terminate the tool if any unhandled exception occurs
            string msg;
            // ApplicationException messages, such as the one from LoadCurrentValue, are shown as
            // plain text; all other errors show the full stack trace.
            if (e.Exception is ApplicationException)
            {
                msg= e.Exception.Message;
            }
            else
            {
                msg= e.Exception.ToString();
            }
            MessageBox.Show(msg);
            // Marking the exception handled stops WPF from crashing the process, so the explicit
            // Shutdown is what ends it.
            e.Handled = true; //we know about it, and are dealing
            Application.Current.Shutdown(1); //just to be safe
        }
    }
}
