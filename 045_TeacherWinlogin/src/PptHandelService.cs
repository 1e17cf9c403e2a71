using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using PptAutomation;
using ProcessService.Interfaces;
using ProcessService.Models;

namespace TeacherWinlogin
{
    /// <summary>
    /// Runs one slide show at a time in PowerPoint or WPS and forwards its events to the main
    /// program; each show gets a new number, sent as the id of its slide events.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PptHandelService : IPptHandelService
    {
        private readonly Guid childID;
        private readonly IPptHandelCallBack callback;
        private readonly object locker = new object();
        private BasePptAutomation automation;
        private int showID;

        public PptHandelService(Guid childID, IPptHandelCallBack callback)
        {
            this.childID = childID;
            this.callback = callback;
        }

        public void Start(Guid id, bool isWps, string fullName, string saveCatalog)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                PptReturnModel pptReturn = null;
                lock (locker)
                {
                    StopShow();
                    int show = ++showID;
                    automation = isWps ? (BasePptAutomation)new WpsPptAutomation() : new OfficePptAutomation();
                    automation.SlideSelectionChangedEvent += number => callback.OnSlideSelectionChanged(childID, show, number);
                    automation.SlideShowEndEvent += () => callback.OnSlideShowEnd(childID, show);
                    automation.PptErrorEvent += (wps, msg) => callback.OnPptError(wps, msg);

                    int startNumber;
                    var description = automation.TryStart(fullName, saveCatalog, out startNumber);
                    if (description != null)
                    {
                        pptReturn = new PptReturnModel()
                        {
                            ID = show,
                            IsWps = isWps,
                            FullName = description.FullName,
                            Md5 = description.Md5,
                            SlideCount = description.SlideCount,
                            Width = description.Width,
                            Height = description.Height,
                            StartNumber = startNumber
                        };
                    }
                }
                callback.StartResult(id, pptReturn);
            });
        }

        public void Query(Guid id)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<PptErrorDescription> errors;
                var descriptions = new PptQuery().GetAll(out errors);
                foreach (var error in errors)
                {
                    callback.OnPptError(error.IsWps, error.Msg);
                }
                callback.QueryResult(id, descriptions.Select(x => new PptQueryModel() { IsWps = x.IsWps, FullName = x.FullName, SlideCount = x.SlideCount }).ToList());
            });
        }

        public void ClickSlide(bool next)
        {
            var current = automation;
            if (current != null)
            {
                current.ClickSlide(next);
            }
        }

        public void SelectSlide(int number)
        {
            var current = automation;
            if (current != null)
            {
                current.SelectSlide(number);
            }
        }

        public void Stop()
        {
            lock (locker)
            {
                StopShow();
            }
        }

        private void StopShow()
        {
            if (automation != null)
            {
                automation.Stop();
                automation = null;
            }
        }
    }
}
