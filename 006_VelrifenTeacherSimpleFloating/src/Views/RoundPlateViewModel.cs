/*
 * View model behind the round-plate toolbar. It holds the Folded and OtherAppChecked flags the
 * view toggles, a PostilView created in the constructor, and optional imports of other modules.
 * Every setter raises PropertyChanged, so bindings follow changes, including imports replaced
 * through recomposition. NonShared gives each view its own view model and therefore its own
 * PostilView.
 */
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.ViewModel;
using ScreenPostil.View;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Floating.Views
{
    [Export(typeof(RoundPlateViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RoundPlateViewModel : NotificationObject
    {
        /// <summary>
        /// Postil's setter is private and never called in this class, so the PostilView created
        /// here lasts as long as the view model.
        /// </summary>
        public RoundPlateViewModel()
        {
            postil = new PostilView();
        }

        /// <summary>
        /// Flipped by a click on the drag button while the Postil is hidden. Bindings react through
        /// the change notification.
        /// </summary>
        private bool folded;
        public bool Folded
        {
            get
            {
                return folded;
            }
            set
            {
                folded = value;
                this.RaisePropertyChanged(() => Folded);
            }
        }

        /// <summary>
        /// AllowDefault leaves this null when no export exists. AllowRecomposition may replace it
        /// later, and the setter's notification updates any bindings.
        /// </summary>
        private Link.Infrastructure.Modules.IAssistantKernelModule assistantKernel;
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Link.Infrastructure.Modules.IAssistantKernelModule AssistantKernel
        {
            get
            {
                return assistantKernel;
            }
            set
            {
                assistantKernel = value;
                this.RaisePropertyChanged(() => AssistantKernel);
            }
        }

        private ILinkGuideModule linkGuide;
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public ILinkGuideModule LinkGuide
        {
            get
            {
                return linkGuide;
            }
            set
            {
                linkGuide = value;
                this.RaisePropertyChanged(() => LinkGuide);
            }
        }

        /// <summary>
        /// Read by the toolbar's tray button to check IsTray and call Tray.
        /// </summary>
        private ILauncherModule launcherModule;
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public ILauncherModule LauncherModule
        {
            get
            {
                return launcherModule;
            }
            set
            {
                launcherModule = value;
                this.RaisePropertyChanged(() => LauncherModule);
            }
        }

        /// <summary>
        /// The record and camera buttons resolve their module from the ServiceLocator rather than
        /// reading this property.
        /// </summary>
        private IRecordScreenModule recordScreen;
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IRecordScreenModule RecordScreen
        {
            get
            {
                return recordScreen;
            }
            set
            {
                recordScreen = value;
                this.RaisePropertyChanged(() => RecordScreen);
            }
        }

        private IDrawingboardModule drawingboard;
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IDrawingboardModule Drawingboard
        {
            get
            {
                return drawingboard;
            }
            set
            {
                drawingboard = value;
                this.RaisePropertyChanged(() => Drawingboard);
            }
        }

        private IHomeworkModule homework;

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IHomeworkModule Homework
        {
            get { return homework; }
            set { homework = value; this.RaisePropertyChanged(() => Homework); }
        }

        /// <summary>
        /// Shared with the pen and eraser selector view models when the view first loads, so all
        /// three operate on this one instance.
        /// </summary>
        private PostilView postil;

        public PostilView Postil
        {
            get { return postil; }
            private set { postil = value; this.RaisePropertyChanged(() => Postil); }
        }

        /// <summary>
        /// Set to true by the other-apps button, which also refreshes the launcher buttons at once.
        /// Set to false on the next click.
        /// </summary>
        private bool otherAppChecked;
        public bool OtherAppChecked
        {
            get
            {
                return otherAppChecked;
            }
            set
            {
                otherAppChecked = value;
                this.RaisePropertyChanged(() => OtherAppChecked);
            }
        }
    }
}
