// Plain stand-in for NetOffice PowerPointApi (not served): the members the callers use. Creating
// the application throws, as without PowerPoint; the other wrappers come only from it.
using System.Collections;
using NetOffice.OfficeApi.Enums;
using NetOffice.PowerPointApi.Enums;

namespace NetOffice.PowerPointApi.Enums
{
    public enum PpSaveAsFileType
    {
        ppSaveAsJPG = 17
    }
}

namespace NetOffice.PowerPointApi
{
    public class Application : COMObject
    {
        public Application()
        {
            throw NotInstalled("PowerPoint.Application");
        }

        public string Version { get { throw NotInstalled("PowerPoint.Application"); } }

        public Presentations Presentations { get { throw NotInstalled("PowerPoint.Application"); } }

        public SlideShowWindows SlideShowWindows { get { throw NotInstalled("PowerPoint.Application"); } }

        public DocumentWindow ActiveWindow { get { throw NotInstalled("PowerPoint.Application"); } }

        public void Quit()
        {
            throw NotInstalled("PowerPoint.Application");
        }
    }

    public abstract class Presentations : COMObject, IEnumerable
    {
        public abstract int Count { get; }

        public abstract Presentation Open(string FileName, object ReadOnly = null, object Untitled = null, object WithWindow = null);

        public abstract IEnumerator GetEnumerator();
    }

    public abstract class Presentation : COMObject
    {
        public abstract string FullName { get; }

        public abstract Slides Slides { get; }

        public abstract SlideShowSettings SlideShowSettings { get; }

        public abstract SlideShowWindow SlideShowWindow { get; }

        public abstract PageSetup PageSetup { get; }

        public abstract Application Application { get; }

        public abstract void SaveAs(string FileName, PpSaveAsFileType FileFormat);

        public abstract void Close();
    }

    public abstract class Slides : COMObject
    {
        public abstract int Count { get; }
    }

    public abstract class Slide : COMObject
    {
        public abstract int SlideIndex { get; }
    }

    public abstract class SlideShowSettings : COMObject
    {
        public abstract MsoTriState LoopUntilStopped { get; set; }

        public abstract SlideShowWindow Run();
    }

    public abstract class SlideShowWindows : COMObject
    {
        public abstract int Count { get; }

        public abstract SlideShowWindow this[int index] { get; }
    }

    public abstract class SlideShowWindow : COMObject
    {
        public abstract SlideShowView View { get; }

        public abstract void Activate();
    }

    public abstract class SlideShowView : COMObject
    {
        public abstract Slide Slide { get; }

        public abstract int GetClickIndex();

        public abstract int GetClickCount();

        public abstract void GotoClick(int Index);

        public abstract void Next();

        public abstract void Previous();

        public abstract void GotoSlide(int Index, MsoTriState ResetSlide);

        public abstract void Exit();
    }

    public abstract class PageSetup : COMObject
    {
        public abstract float SlideWidth { get; }

        public abstract float SlideHeight { get; }
    }

    public abstract class DocumentWindow : COMObject
    {
        public abstract Selection Selection { get; }
    }

    public abstract class Selection : COMObject
    {
        public abstract SlideRange SlideRange { get; }
    }

    public abstract class SlideRange : COMObject
    {
        public abstract int SlideNumber { get; }
    }
}
