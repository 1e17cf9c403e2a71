using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.OtherApplication.Model;

namespace Velrifen.TeacherSimple.OtherApplication.Views
{
    /// <summary>
    /// Apps: the saved apps in saved order, then the desktop's programs and shortcuts not saved
    /// yet. ShowApps: the dock, the apps with ShowOrder 0, 1, 2... in that order; the toolbar
    /// shows the first eight.
    /// </summary>
    [Export(typeof(OtherApplicationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OtherApplicationViewModel : NotificationObject
    {
        private const double ItemWidth = 64;

        public OtherApplicationViewModel()
        {
            Apps = new ObservableCollection<ApplicationModel>();
            ShowApps = new ObservableCollection<ApplicationModel>();
            IsEdit = true;

            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var info in LoadAll())
            {
                if (!string.IsNullOrEmpty(info.FullName) && names.Add(info.FullName))
                {
                    Apps.Add(new ApplicationModel(info));
                }
            }
            foreach (var file in GetDesktopPrograms())
            {
                if (names.Add(file))
                {
                    Apps.Add(new ApplicationModel(new OtherApplicationInfo { FullName = file, ShowOrder = -1 }));
                }
            }
            foreach (var app in Apps.Where(x => x.OtherApplicationInfo.ShowOrder >= 0).OrderBy(x => x.OtherApplicationInfo.ShowOrder))
            {
                ShowApps.Add(app);
            }
            UpdateSize();
        }

        /// <summary>
        /// Raised after each save.
        /// </summary>
        public event EventHandler Saved;

        public ObservableCollection<ApplicationModel> Apps { get; private set; }

        public ObservableCollection<ApplicationModel> ShowApps { get; private set; }

        private bool isEdit;
        /// <summary>
        /// Apps can be dragged only while this is set.
        /// </summary>
        public bool IsEdit
        {
            get { return isEdit; }
            set { isEdit = value; RaisePropertyChanged(() => IsEdit); }
        }

        private double wrapWidth;
        public double WrapWidth
        {
            get { return wrapWidth; }
            set { wrapWidth = value; RaisePropertyChanged(() => WrapWidth); }
        }

        private double wrapHeight;
        public double WrapHeight
        {
            get { return wrapHeight; }
            set { wrapHeight = value; RaisePropertyChanged(() => WrapHeight); }
        }

        private double triangleWidth;
        public double TriangleWidth
        {
            get { return triangleWidth; }
            set { triangleWidth = value; RaisePropertyChanged(() => TriangleWidth); }
        }

        /// <summary>
        /// Puts the app at the end of the dock.
        /// </summary>
        public void AddToShow(ApplicationModel model)
        {
            ShowAt(model, ShowApps.Count);
        }

        /// <summary>
        /// Puts the app into the dock before the app now at index (at the end when index is out
        /// of range), moving it if it is there already, and numbers the dock again.
        /// </summary>
        public void ShowAt(ApplicationModel model, int index)
        {
            int old = ShowApps.IndexOf(model);
            if (old >= 0)
            {
                ShowApps.RemoveAt(old);
                if (old < index)
                {
                    index--;
                }
            }
            if (index < 0 || index > ShowApps.Count)
            {
                index = ShowApps.Count;
            }
            ShowApps.Insert(index, model);
            Renumber();
        }

        /// <summary>
        /// Takes the app out of the dock (ShowOrder -1) and numbers the rest again.
        /// </summary>
        public void RemoveFromShow(ApplicationModel model)
        {
            ShowApps.Remove(model);
            model.OtherApplicationInfo.ShowOrder = -1;
            Renumber();
        }

        /// <summary>
        /// Writes every app with its ShowOrder to the options and refreshes the panel.
        /// </summary>
        public void Save()
        {
            foreach (var app in Apps)
            {
                app.IsAdd = app.OtherApplicationInfo.ShowOrder < 0;
            }
            UpdateSize();
            OptionMgr.Instance.SaveSettings(new OtherApplicationOption { Apps = Apps.Select(x => x.OtherApplicationInfo).ToList() });
            var handler = Saved;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The saved apps; an empty list when none are saved.
        /// </summary>
        public static List<OtherApplicationInfo> LoadAll()
        {
            return OptionMgr.Instance.GetSettings<OtherApplicationOption>().Apps ?? new List<OtherApplicationInfo>();
        }

        private void Renumber()
        {
            for (int i = 0; i < ShowApps.Count; i++)
            {
                ShowApps[i].OtherApplicationInfo.ShowOrder = i;
            }
        }

        private void UpdateSize()
        {
            WrapWidth = Math.Max(1, ShowApps.Count) * ItemWidth;
            WrapHeight = ItemWidth + 10;
            TriangleWidth = WrapWidth;
        }

        /// <summary>
        /// Programs and shortcuts on the user's and the shared desktop.
        /// </summary>
        private static IEnumerable<string> GetDesktopPrograms()
        {
            var folders = new[] { Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) };
            foreach (var folder in folders.Where(x => !string.IsNullOrEmpty(x) && Directory.Exists(x)))
            {
                foreach (var file in Directory.GetFiles(folder))
                {
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if (extension == ".lnk" || extension == ".exe")
                    {
                        yield return file;
                    }
                }
            }
        }
    }
}
