// Plain stand-in for CefUtility.CefWinform.CefWebBrowser (a WinForms control hosting a Chromium
// Embedded browser). There is no browser behind it: it keeps the start page and the address last
// asked for, and shows an empty control.
using System.Windows.Forms;

namespace CefUtility.CefWinform
{
    public class CefWebBrowser : Control
    {
        public string StartUrl { get; set; }

        public string Address { get; private set; }

        public void NavigateTo(string url)
        {
            Address = url;
        }
    }
}
