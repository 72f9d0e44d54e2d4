// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
namespace RENVATEC.HDControl.Controls
{
    /// <summary>Plain window base class, usable as XAML root (no XAML of its own, so derived XAML windows work).</summary>
    public class Window : System.Windows.Window
    {
    }
}
