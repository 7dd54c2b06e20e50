// Stand-in for the COM type library SHDocVw (Internet Explorer automation). The product reaches it only through
// a COM class id, which has no class here; the interface carries the members it sets and calls.
namespace SHDocVw
{
    public interface InternetExplorer
    {
        bool Visible { get; set; }
        int ToolBar { get; set; }
        bool MenuBar { get; set; }
        bool AddressBar { get; set; }
        bool FullScreen { get; set; }
        void Navigate(string URL, object Flags, object TargetFrameName, object PostData, object Headers);
    }
}
