// Plain stand-in for NetOffice WordApi (not served): the members the callers use. Creating the
// application throws, as without Word.
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi.Enums
{
    public enum WdAlertLevel
    {
        wdAlertsNone = 0
    }

    public enum WdSaveFormat
    {
        wdFormatPDF = 17
    }
}

namespace NetOffice.WordApi
{
    public class Application : COMObject
    {
        public Application()
        {
            throw NotInstalled("Word.Application");
        }

        public bool Visible
        {
            get { throw NotInstalled("Word.Application"); }
            set { throw NotInstalled("Word.Application"); }
        }

        public WdAlertLevel DisplayAlerts
        {
            get { throw NotInstalled("Word.Application"); }
            set { throw NotInstalled("Word.Application"); }
        }

        public string Version { get { throw NotInstalled("Word.Application"); } }

        public Documents Documents { get { throw NotInstalled("Word.Application"); } }

        public void Quit()
        {
            throw NotInstalled("Word.Application");
        }
    }

    public abstract class Documents : COMObject
    {
        public abstract Document Open(string FileName);
    }

    public abstract class Document : COMObject
    {
        public abstract void SaveAs(string FileName, WdSaveFormat FileFormat);

        public abstract void Close(bool SaveChanges);
    }
}
