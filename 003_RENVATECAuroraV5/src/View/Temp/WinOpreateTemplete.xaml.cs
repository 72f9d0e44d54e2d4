/*
 * Code-behind for a window with two multi-select lists, SearchView and SelectView. It copies each
 * list's selection into the view model taken from the service locator, and it closes itself when a
 * true flag arrives on its message token.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.HDControl.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Window = RENVATEC.HDControl.Controls.Window;

namespace RENVATEC.AuroraV5.View.Temp
{
    /// <summary>
    /// WinOpreateTemplete.xaml 的交互逻辑
    /// </summary>
    public partial class WinOpreateTemplete : Window
    {
        public WinOpreateTemplete()
        {
            InitializeComponent();
            // Any bool sent under this token reaches CloseWindow, but only true closes the window.
            Messenger.Default.Register<bool>(this, MessageToken.WinOpreateTemplete, new Action<bool>(CloseWindow));
        }
        private void CloseWindow(bool IsClose)
        {
            if (IsClose)
            {
                this.Close();
            }
        }

        private void SearchView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each change replaces the whole list with a fresh snapshot of the selected items, so
            // the view model holds the full selection and not only what changed.
            ServiceLocator.Current.GetInstance<WinOpreateTempleteViewModel>().LeftSelectedTemps = SearchView.SelectedItems.Cast<object>().ToList();
        }

        private void SelectView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<WinOpreateTempleteViewModel>().RightSelectedTemps = SelectView.SelectedItems.Cast<object>().ToList();
        }
    }
}
