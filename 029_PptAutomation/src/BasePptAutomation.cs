/*
 * Shared base for the slide-show drivers. It holds the state every variant uses: the current slide
 * number, a one-shot poll timer and the root folder for slide images. It also exposes three
 * events, raised through protected helpers. Each virtual method is a do-nothing default for a
 * subclass to override.
 */
using System.Threading;

namespace PptAutomation
{
    public abstract class BasePptAutomation
    {
        /// <summary>
        /// Milliseconds until each poll. Subclasses pass it as the due time of a one-shot timer
        /// that every tick re-creates.
        /// </summary>
        public const int CheckTimeSpan = 500;

        /// <summary>
        /// 1-based slide last seen. Polls compare against it so that a change event fires once per
        /// move.
        /// </summary>
        protected int currentSlideNumber = 1;

        protected Timer timer;

        protected string convertSaveCatalog;

        public event SlideSelectionChangedEventHandler SlideSelectionChangedEvent;

        public event SlideShowEndEventHandler SlideShowEndEvent;

        public event PptErrorEventHandler PptErrorEvent;

        public virtual PptStartDescription TryStart(string fullName, string saveCatalog, out int startNumber)
        {
            startNumber = 0;
            return null;
        }

        protected virtual void ConvertPPt(object obj)
        {
        }

        protected virtual void CheckState(object obj)
        {
        }

        public virtual void ClickSlide(bool next)
        {
        }

        public virtual void SelectSlide(int number)
        {
        }

        public virtual void Stop()
        {
        }

        protected void OnSlideSelectionChanged(int number)
        {
            if (SlideSelectionChangedEvent != null)
            {
                SlideSelectionChangedEvent(number);
            }
        }

        protected void OnSlideShowEnd()
        {
            if (SlideShowEndEvent != null)
            {
                SlideShowEndEvent();
            }
        }

        protected void OnPptError(bool isWps,string msg)
        {
            if (PptErrorEvent != null)
            {
                PptErrorEvent(isWps,msg);
            }
        }
    }
}
