/*
 * Runs a slide show through the PowerPoint interop types of the Wpp/Kwpp application, following
 * the same flow as the NetOffice driver. TryStart reuses the file if it is already running in the
 * Running Object Table, or else creates the application and opens it. It then runs the show, arms
 * the one-shot poll timer and queues image conversion. CheckState and Stop share stateLock, so a
 * tick that overlaps Stop neither re-arms the timer nor raises the end event for a presentation
 * Stop already cleared. Start failures raise the error event with isWps true and tear everything
 * down through ClosePpt.
 */
using System;
using System.Threading;
using System.IO;

namespace PptAutomation
{
    public class WpsPptAutomation : BasePptAutomation
    {
        private WpsUtility.PowerConvertToImageByWps powerConvertToImageByWps;

        public WpsPptAutomation()
        {
            powerConvertToImageByWps = new WpsUtility.PowerConvertToImageByWps();
        }

        #region 放映 Ppt格式的文件 -可执行文件调用--------------------------------------

        private PowerPoint.Application currentPowerApplication;

        private PowerPoint.Presentation currentPresentation;

        /// <summary>
        /// Guards Stop against a poll tick running on the timer thread. CheckState rechecks
        /// currentPresentation under this lock before re-arming.
        /// </summary>
        private readonly object stateLock = new object();

        public override PptStartDescription TryStart(string fullName, string saveCatalog, out int startNumber)
        {
            convertSaveCatalog = saveCatalog;
            PptStartDescription result = null;
            try
            {
                // A running instance that has registered this exact path in the table is reused.
                // In that case no application is created, and currentPowerApplication is left as
                // it was.
                currentPresentation = WpsPreQuery.GetOpenedWpsPpt(fullName);

                if (currentPresentation == null)
                {
                    Type powerPointType = Type.GetTypeFromProgID("Wpp.Application");
                    if (powerPointType == null)
                        powerPointType = Type.GetTypeFromProgID("Kwpp.Application");

                    // 如果没有打开，则判断有无进程
                    if (powerPointType != null)
                    {
                        try
                        {
                            // Creation failures are swallowed so the CLSID fallback below can run.
                            currentPowerApplication = Activator.CreateInstance(powerPointType) as PowerPoint.Application;
                        }
                        catch
                        {
                        }
                    }

                    if (currentPowerApplication == null)
                    {
                        currentPowerApplication =
                        Activator.CreateInstance(
                        Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")))
                        as PowerPoint.Application;
                    }
                }

                try
                {
                    if (currentPresentation == null)
                    {
                        // Opens the file read-only, not untitled, and without a window.
                        currentPresentation = currentPowerApplication.Presentations.Open(fullName, PowerPoint.MsoTriState.msoTrue, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse);
                    }
                    result = new PptStartDescription();
                    result.FullName = fullName;
                    result.SlideCount = currentPresentation.Slides.Count;
                    // A missing file gets a fresh GUID in place of a hash, which gives a new image
                    // folder on each start.
                    if (File.Exists(result.FullName))
                    {
                        result.Md5 = MD5Encrypt.EncryptFile(result.FullName);
                    }
                    else
                    {
                        result.Md5 = System.Guid.NewGuid().ToString("N");
                    }
                }
                catch (System.Exception ex)
                {
                    // On failure, ClosePpt closes the presentation and quits the application when
                    // one is held, then clears both fields. The show block below is therefore
                    // skipped.
                    result = null;
                    OnPptError(true, ex.Message);
                    ClosePpt();
                }

                if (!string.IsNullOrEmpty(fullName) && currentPresentation != null)
                {
                    // Unlike the NetOffice driver, the show always starts at slide 1 and
                    // startNumber is 1.
                    currentSlideNumber = 1;

                    currentPresentation.SlideShowSettings.Run();

                    try
                    {
                        currentPresentation.SlideShowWindow.Activate();
                    }
                    catch
                    {
                    }
                    try
                    {
                        // result is not null here, because any failure above cleared
                        // currentPresentation through ClosePpt. Sizes that can't be read stay 0.
                        result.Width = currentPresentation.PageSetup.SlideWidth;
                        result.Height = currentPresentation.PageSetup.SlideHeight;
                    }
                    catch
                    {
                    }
                    // Arms a one-shot timer for the first poll, then queues conversion on a pool
                    // thread.
                    timer = new Timer(CheckState, null, CheckTimeSpan, -1);
                    ThreadPool.QueueUserWorkItem(ConvertPPt, result);
                }
            }
            catch (System.Exception ex)
            {
                // Reported with isWps true; everything is torn down and null is returned.
                OnPptError(true, ex.Message);
                ClosePpt();
                result = null;
            }
            startNumber = currentSlideNumber;
            return result;
        }

        private void ClosePpt()
        {
            // Closes the presentation only when an application reference is held. The finally
            // clears both references and disposes the timer even if Close or Quit throws.
            try
            {
                if (currentPowerApplication != null)
                {
                    if (currentPresentation != null)
                        currentPresentation.Close();
                    currentPowerApplication.Quit();
                }
            }
            catch
            {
            }
            finally
            {
                currentPowerApplication = null;
                currentPresentation = null;
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        protected override void ConvertPPt(object obj)
        {
            // Uses the same cache test as the NetOffice driver: exactly SlideCount .jpg files with
            // an integer first name are kept, otherwise the folder is rebuilt. Here the converter
            // gets the live presentation rather than a path. Every failure, folder deletion
            // included, is swallowed without an error event.
            PptStartDescription pptStartDescription = obj as PptStartDescription;
            try
            {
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

                if (files == null || files.Length != pptStartDescription.SlideCount || files.Length == 0 || !int.TryParse(firstImageName, out result))
                {
                    powerConvertToImageByWps.Stop();
                    Directory.Delete(imageFolder, recursive: true);
                    Directory.CreateDirectory(imageFolder);
                    powerConvertToImageByWps.StartEx(currentPresentation, imageFolder, "{0}.jpg", false);
                    try
                    {
                        currentPresentation.SlideShowWindow.Activate();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        protected override void CheckState(object obj)
        {
            // Captured once so every read in this tick uses the same object, even if Stop clears
            // the field meanwhile.
            PowerPoint.Presentation presentation = currentPresentation;
            if (presentation != null)
            {
                int slideIndex = 0;
                bool showEnded = false;
                try
                {
                    // Reads the shown slide from the first show window; 0 means it could not be
                    // read.
                    slideIndex = presentation.Application.SlideShowWindows[1].View.Slide.SlideIndex;
                }
                catch
                {
                }

                try
                {
                    // No show windows, or a failed query, counts as the end of the show.
                    if (presentation.Application.SlideShowWindows.Count == 0)
                    {
                        showEnded = true;
                    }
                }
                catch
                {
                    showEnded = true;
                }

                if (slideIndex != 0 && slideIndex != currentSlideNumber)
                {
                    currentSlideNumber = slideIndex;
                    OnSlideSelectionChanged(slideIndex);
                }

                bool ended = false;
                // If Stop or another start has replaced currentPresentation since the capture, the
                // tick exits without re-arming or raising the end event. For example, a Stop from
                // the caller's thread in the middle of a tick ends polling here. Stop takes the
                // same lock, which this thread already holds, so calling it inside is allowed.
                lock (stateLock)
                {
                    if (currentPresentation != presentation)
                    {
                        return;
                    }

                    if (showEnded)
                    {
                        Stop();
                        ended = true;
                    }
                    else
                    {
                        timer = new Timer(CheckState, null, CheckTimeSpan, -1);
                    }
                }

                // The end event is raised after the lock is released, so handlers do not run while
                // holding it.
                if (ended)
                {
                    OnSlideShowEnd();
                }
            }
        }

        public override void ClickSlide(bool next)
        {
            // Uses the first show window to change slides. Exceptions reach the caller, and each
            // move is followed by a 300 ms wait.
            if (currentPresentation != null)
            {
                // Steps through animation clicks first and changes slide only at the first or last
                // click, as the Office version does.
                int clickIndex = currentPresentation.SlideShowWindow.View.GetClickIndex();
                int clickCount = currentPresentation.SlideShowWindow.View.GetClickCount();
                if (next)
                {
                    if (clickIndex == clickCount)
                    {
                        currentPresentation.Application.SlideShowWindows[1].View.Next();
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
                    currentPresentation.Application.SlideShowWindows[1].View.Previous();
                    currentPresentation.SlideShowWindow.Activate();
                }
                else
                {
                    currentPresentation.SlideShowWindow.View.GotoClick(clickIndex - 1);
                    currentPresentation.SlideShowWindow.Activate();
                }

                Thread.Sleep(300);
            }
        }

        public override void SelectSlide(int number)
        {
            // Only the upper bound is checked and nothing is caught, so a failing GotoSlide
            // reaches the caller with currentSlideNumber unchanged. The show window is reactivated
            // after the jump.
            if (currentSlideNumber != number)
            {
                if (currentPresentation != null && currentPresentation.Slides.Count >= number)
                {
                    currentPresentation.Application.SlideShowWindows[1].View.GotoSlide(number, PowerPoint.MsoTriState.msoTrue);
                    currentPresentation.SlideShowWindow.Activate();

                    currentSlideNumber = number;
                    Thread.Sleep(300);
                }
            }
        }

        public override void Stop()
        {
            // Runs under stateLock so a concurrent tick sees the cleared fields and stops. The
            // application is asked to quit rather than disposed. Each step has its own try, so a
            // failing show exit still lets the quit and the timer disposal run.
            lock (stateLock)
            {
                try
                {
                    if (currentPresentation != null)
                    {
                        currentPresentation.SlideShowWindow.View.Exit();

                        currentPresentation = null;
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (currentPowerApplication != null)
                    {
                        currentPowerApplication.Quit();
                        currentPowerApplication = null;
                    }
                }
                catch (System.Exception ex)
                {
                }
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }
        #endregion
    }
}
