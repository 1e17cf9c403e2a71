// Plain stand-in for the WPS presentation interop (namespace PowerPoint, not served): the
// interfaces and members the callers use, with no COM identity, so a live COM object does not
// cast to them here.
namespace PowerPoint
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public interface Application
    {
        Presentations Presentations { get; }

        SlideShowWindows SlideShowWindows { get; }

        int HWND { get; }

        void Quit();
    }

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation
    {
        Application Application { get; }

        Slides Slides { get; }

        SlideShowSettings SlideShowSettings { get; }

        SlideShowWindow SlideShowWindow { get; }

        PageSetup PageSetup { get; }

        void Close();
    }

    public interface Slides
    {
        int Count { get; }

        Slide this[int Index] { get; }
    }

    public interface Slide
    {
        int SlideIndex { get; }

        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
    }

    public interface SlideShowSettings
    {
        SlideShowWindow Run();
    }

    public interface SlideShowWindows
    {
        int Count { get; }

        SlideShowWindow this[int Index] { get; }
    }

    public interface SlideShowWindow
    {
        SlideShowView View { get; }

        void Activate();
    }

    public interface SlideShowView
    {
        Slide Slide { get; }

        int GetClickIndex();

        int GetClickCount();

        void Next();

        void Previous();

        void GotoSlide(int Index, MsoTriState ResetSlide);

        void GotoClick(int Index);

        void Exit();
    }

    public interface PageSetup
    {
        float SlideWidth { get; }

        float SlideHeight { get; }
    }
}
