// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System.Windows;
using RENVATEC.HDControl.Tools;

namespace RENVATEC.HDControl.Controls
{
    /// <summary>
    /// Message boxes shown with the WPF MessageBox. Safe from any thread: calls are marshalled to the
    /// application's UI thread, and the main window is used as owner when it is visible.
    /// Default captions follow the language set with ConfigHelper.SetLang (Chinese or English).
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Error(string messageBoxText, string caption = null)
        {
            return Show(messageBoxText, caption ?? Caption("Error", "错误"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult Success(string messageBoxText, string caption = null)
        {
            return Show(messageBoxText, caption ?? Caption("Success", "成功"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static MessageBoxResult Warning(string messageBoxText, string caption = null)
        {
            return Show(messageBoxText, caption ?? Caption("Warning", "警告"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static MessageBoxResult Ask(string messageBoxText, string caption = null)
        {
            return Show(messageBoxText, caption ?? Caption("Ask", "询问"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption = null, MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess() && !dispatcher.HasShutdownStarted)
                return dispatcher.Invoke(() => ShowHere(messageBoxText, caption, button, icon, defaultResult));
            return ShowHere(messageBoxText, caption, button, icon, defaultResult);
        }

        private static MessageBoxResult ShowHere(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            text = text ?? string.Empty;
            caption = caption ?? string.Empty;
            // MainWindow may only be read on the application's thread.
            Application app = Application.Current;
            System.Windows.Window owner = app != null && app.CheckAccess() ? app.MainWindow : null;
            if (owner != null && owner.CheckAccess() && owner.IsVisible)
                return System.Windows.MessageBox.Show(owner, text, caption, button, icon, defaultResult);
            return System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult);
        }

        private static string Caption(string english, string chinese)
        {
            return ConfigHelper.Instance.IsChinese ? chinese : english;
        }
    }
}
