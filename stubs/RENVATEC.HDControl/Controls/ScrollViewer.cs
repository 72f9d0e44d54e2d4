// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
namespace RENVATEC.HDControl.Controls
{
    /// <summary>Scroll viewer; keeps the look and behaviour of the WPF one (its default style is inherited).</summary>
    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
    }
}
