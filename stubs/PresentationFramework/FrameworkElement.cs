// Stand-in for WPF (a renderer Mono does not have): the element type that the library's UI service
// interface takes, so that a host implementing that interface loads. It holds nothing.
namespace System.Windows
{
    public class FrameworkElement
    {
    }
}
