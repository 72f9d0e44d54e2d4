/*
 * Declares a view model whose only member is an empty constructor, inheriting MVVM Light's
 * ViewModelBase behavior.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    public class MyClockPropertyViewModel : ViewModelBase
    {
        public MyClockPropertyViewModel()
        {
            
        }
    }
}
