// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.HDControl.Controls
{
    /// <summary>Password input: a WPF PasswordBox hosted as content; Password reads/writes the inner box.</summary>
    public class PasswordBox : ContentControl
    {
        private readonly System.Windows.Controls.PasswordBox _box;

        public PasswordBox()
        {
            _box = new System.Windows.Controls.PasswordBox
            {
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            Focusable = false;
            IsTabStop = false;
            Content = _box;
            // Focusing the wrapper puts the caret into the inner box.
            GotFocus += (s, e) => { if (e.OriginalSource == this) _box.Focus(); };
        }

        public string Password
        {
            get => _box.Password;
            set => _box.Password = value ?? string.Empty;
        }
    }
}
