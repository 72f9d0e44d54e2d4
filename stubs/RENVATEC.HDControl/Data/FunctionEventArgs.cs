// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System.Windows;

namespace RENVATEC.HDControl.Data
{
    /// <summary>Routed event args carrying one value (e.g. the new value of a NumericUpDown).</summary>
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        public FunctionEventArgs(T info)
        {
            Info = info;
        }

        public T Info { get; set; }
    }
}
