/*
 * Runs a slide show through the NetOffice PowerPoint API. TryStart reuses the named presentation
 * if it is already open, or opens it, then starts the show at the starting slide, arms a one-shot
 * poll timer and queues image conversion on the thread pool. Each tick runs CheckState, which
 * raises a slide change when the shown slide differs from currentSlideNumber. Once no show window
 * is left, CheckState calls Stop and raises the end event; otherwise it re-arms the timer. Stop
 * exits the show and disposes the application wrapper and the timer.
 */
using System.Threading;
using System.IO;
using NetOffice.PowerPointApi;
using NetOffice;
using NetOffice.OfficeApi.Enums;

namespace PptAutomation
{
    public class OfficePptAutomation : BasePptAutomation
    {
        private OfficeUtility.PowerConvertToImage powerConvertToImage = new OfficeUtility.PowerConvertToImage();

        private Application currentPowerApplication;

        private Presentation currentPresentation;

        public override PptStartDescription TryStart(string fullName, string saveCatalog, out int startNumber)
        {
            // Kept for ConvertPPt, which runs later on a pool thread.
            convertSaveCatalog = saveCatalog;
            PptStartDescription result = null;
            try
            {
                Application application = new Application();
                // Everything below runs only when the application already has a presentation open.
                // With none, nothing is opened, null is returned and startNumber is the previous
                // currentSlideNumber.
                if (application != null && application.Presentations.Count > 0)
                {
                    foreach (Presentation item in application.Presentations)
                    {
                        string b = string.Empty;
                        try
                        {
                            b = item.FullName;
                        }
                        catch
                        {
                            continue;
                        }
                        try
                        {
                            // This is an exact, case-sensitive path match: "C:\A.pptx" does not
                            // match "c:\a.pptx", so that path falls through to Presentations.Open
                            // below.
                            if (!string.IsNullOrEmpty(fullName) && fullName == item.FullName)
                            {
                                result = new PptStartDescription();
                                result.FullName = item.FullName;
                                result.SlideCount = item.Slides.Count;
                                // A presentation with no file on disk gets a fresh GUID in place
                                // of a hash, so its images are rebuilt in a new folder on each
                                // start.
                                if (File.Exists(result.FullName))
                                {
                                    result.Md5 = MD5Encrypt.EncryptFile(result.FullName);
                                }
                                else
                                {
                                    result.Md5 = System.Guid.NewGuid().ToString("N");
                                }

                                currentPowerApplication = item.Application;
                                currentPresentation = item;
                                break;
                            }
                        }
                        catch (System.Exception)
                        {
                            // A failure while describing a match discards the partial result, and
                            // the loop goes on to the next presentation.
                            result = null;
                        }
                    }

                    if (result == null)
                    {
                        // With no match, the file is opened read-only, untitled and without a
                        // window.
                        var newOpendPresentation = application.Presentations.Open(fullName,
                            true, true, false);
                        if (newOpendPresentation != null)
                        {
                            result = new PptStartDescription();
                            result.FullName = fullName;
                            result.SlideCount = newOpendPresentation.Slides.Count;
                            result.Md5 = MD5Encrypt.EncryptFile(result.FullName);

                            currentPowerApplication = newOpendPresentation.Application;
                            currentPresentation = newOpendPresentation;
                        }
                    }

                    if (!string.IsNullOrEmpty(fullName) && currentPresentation != null)
                    {
                        // Looping is turned off so the show does not wrap back to the first slide
                        // after the last.
                        currentPresentation.SlideShowSettings.LoopUntilStopped = MsoTriState.msoFalse;

                        currentSlideNumber = 1;
                        int startSlide = 1;
                        try
                        {
                            try
                            {
                                // The start slide is the one selected in the editing window,
                                // overwritten by the shown slide if a show is already running. If
                                // the first read throws, the second is skipped and startSlide
                                // stays 1.
                                startSlide = currentPowerApplication.ActiveWindow.Selection.SlideRange.SlideNumber;
                                startSlide = currentPresentation.SlideShowWindow.View.Slide.SlideIndex;
                            }
                            catch
                            {
                            }
                        }
                        catch
                        {
                        }

                        // currentSlideNumber is 1 here, so SelectSlide(1) does nothing. A
                        // startSlide of 4, say, moves the new show to slide 4 and sets
                        // currentSlideNumber to 4.
                        currentPresentation.SlideShowSettings.Run();

                        SelectSlide(startSlide);

                        try
                        {
                            // If the size can't be read, Width and Height stay 0.
                            result.Width = currentPresentation.PageSetup.SlideWidth;
                            result.Height = currentPresentation.PageSetup.SlideHeight;
                        }
                        catch
                        {
                        }

                        // A period of -1 makes the timer fire once, and CheckState re-arms it.
                        // Conversion is queued afterwards and runs alongside the show.
                        timer = new Timer(CheckState, null, CheckTimeSpan, -1);
                        // convert ppt to img
                        ThreadPool.QueueUserWorkItem(ConvertPPt, result);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Other failures are reported with isWps false. The result built so far, possibly
                // null, is still returned.
                OnPptError(false, e.Message);
            }
            startNumber = currentSlideNumber;
            return result;
        }

        protected override void ConvertPPt(object obj)
        {
            // Earlier images are reused when the hash folder holds exactly SlideCount .jpg files
            // and the first listed name parses as an integer. For example, a 10-slide file with 10
            // files starting at "1.jpg" is left alone, while 9 files, no files, or a first name
            // like "cover" trigger a rebuild.
            PptStartDescription pptStartDescription = obj as PptStartDescription;
            string imageFolder = Path.Combine(convertSaveCatalog, pptStartDescription.Md5);
            if (!Directory.Exists(imageFolder))
            {
                Directory.CreateDirectory(imageFolder);
            }

            string[] files = Directory.GetFiles(imageFolder, "*.jpg");
            string firstImageName = string.Empty;
            int result = 0;
            if (files != null && files.Length > 0)
            {
                firstImageName = Path.GetFileNameWithoutExtension(files[0]);
            }

            if (files == null || files.Length != pptStartDescription.SlideCount || files.Length == 0 ||
                !int.TryParse(firstImageName, out result))
            {
                // The converter is stopped before its output folder is deleted and recreated. If
                // that fails, the error is reported and no conversion starts.
                powerConvertToImage.Stop();
                try
                {
                    Directory.Delete(imageFolder, recursive: true);
                    Directory.CreateDirectory(imageFolder);
                }
                catch (System.Exception e)
                {
                    OnPptError(false, e.Message);
                    return;
                }
                // The "{0}.jpg" name pattern pairs with the .jpg listing and the integer-name
                // check above.
                powerConvertToImage.Start(pptStartDescription.FullName, imageFolder, "{0}.jpg", false);
                try
                {
                    // Focus is handed back to the show window. A failure, such as when the show
                    // has already ended, is ignored.
                    currentPresentation.SlideShowWindow.Activate();
                }
                catch
                {
                }
            }
        }

        protected override void CheckState(object obj)
        {
            // Once Stop has cleared currentPresentation, a tick does nothing and does not re-arm,
            // which ends polling.
            if (currentPresentation != null)
            {
                int slideIndex = 0;
                bool showEnded = false;
                try
                {
                    // slideIndex stays 0 when the shown slide can't be read, and the change test
                    // below ignores 0.
                    slideIndex = currentPresentation.SlideShowWindow.View.Slide.SlideIndex;
                }
                catch
                {
                }

                try
                {
                    // The show counts as ended when no show windows remain or when asking for them
                    // throws.
                    if (currentPresentation.Application.SlideShowWindows.Count == 0)
                    {
                        showEnded = true;
                    }
                }
                catch
                {
                    showEnded = true;
                }

                // With currentSlideNumber at 3 and a read of 5, the field becomes 5 and the event
                // carries 5. A read of 3 or 0 raises nothing.
                if (slideIndex != 0 && slideIndex != currentSlideNumber)
                {
                    currentSlideNumber = slideIndex;
                    OnSlideSelectionChanged(slideIndex);
                }

                if (showEnded)
                {
                    // Stop runs before the end event, so handlers see the presentation,
                    // application and timer references already cleared.
                    Stop();
                    OnSlideShowEnd();
                }
                else
                {
                    timer = new Timer(CheckState, null, CheckTimeSpan, -1);
                }
            }
        }

        public override void ClickSlide(bool next)
        {
            if (currentPresentation != null)
            {
                // Steps through the current slide's animation clicks and changes slide only at the
                // ends. With 3 clicks, index 1 goes to click 2 and index 3 moves to the next
                // slide; going back, index 0 moves to the previous slide. Exceptions are not
                // caught here and reach the caller.
                int clickIndex = currentPresentation.SlideShowWindow.View.GetClickIndex();
                int clickCount = currentPresentation.SlideShowWindow.View.GetClickCount();
                if (next)
                {
                    if (clickIndex == clickCount)
                    {
                        currentPowerApplication.SlideShowWindows[1].View.Next();
                        currentPresentation.SlideShowWindow.Activate();
                    }
                    else
                    {
                        currentPresentation.SlideShowWindow.View.GotoClick(clickIndex + 1);
                        currentPresentation.SlideShowWindow.Activate();
                    }
                }
                else if (clickIndex <= 0)
                {
                    currentPowerApplication.SlideShowWindows[1].View.Previous();
                    currentPresentation.SlideShowWindow.Activate();
                }
                else
                {
                    currentPresentation.SlideShowWindow.View.GotoClick(clickIndex - 1);
                    currentPresentation.SlideShowWindow.Activate();
                }

                // Waits 300 ms after each move before returning.
                Thread.Sleep(300);
            }
        }

        public override void SelectSlide(int number)
        {
            // The slide that is already current is skipped. Only the upper bound is checked, so 15
            // on a 12-slide file does nothing. Any failure is swallowed and currentSlideNumber
            // stays unchanged.
            if (currentSlideNumber != number)
            {
                try
                {
                    if (currentPresentation != null && currentPresentation.Slides.Count >= number)
                    {
                        currentPowerApplication.SlideShowWindows[1].View.GotoSlide(number, MsoTriState.msoTrue);

                        currentSlideNumber = number;
                        Thread.Sleep(300);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        public override void Stop()
        {
            // Each teardown step has its own try, so a failing show exit still lets the
            // application and timer be released. If Exit throws, currentPresentation keeps its
            // value.
            try
            {
                if (currentPresentation != null && !currentPresentation.IsDisposed)
                {
                    currentPresentation.SlideShowWindow.View.Exit();
                    
                    currentPresentation = null;
                }
            }
            catch (System.Exception)
            {
            }
            try
            {
                if (currentPowerApplication != null && !currentPowerApplication.IsDisposed)
                {
                    currentPowerApplication.Dispose();
                    currentPowerApplication = null;
                }
            }
            catch (System.Exception)
            {
            }
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
