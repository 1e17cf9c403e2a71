/*
 * Describes the guide's steps. The constructor fills Steps with three StepModel entries indexed 0,
 * 1 and 2, and StepNumber holds the current step, which stays 0 until set. Each import gets a new
 * instance.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using Velrifen.TeacherSimple.LinkGuide.Models;


namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    [Export(typeof(GuideMainViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GuideMainViewModel : NotificationObject
    {
        public GuideMainViewModel()
        {
            steps = new ObservableCollection<StepModel>();
            // Steps is filled only here, so setting StepCount later raises a change notification
            // but leaves the collection at three entries.
            stepCount = 3;
            for (int i = 0; i < stepCount; i++)
            {
                steps.Add(new StepModel() { Index = i });
            }
        }

        public const double StepMargin = 1;


        private int stepCount;
        private int stepNumber;
        private ObservableCollection<StepModel> steps;


        /// <summary>
        /// 总共步骤数
        /// </summary>
        public int StepCount
        {
            get { return this.stepCount; }
            set
            {
                stepCount = value;
                RaisePropertyChanged(() => this.StepCount);
            }
        }

        /// <summary>
        /// 当前步骤
        /// </summary>
        public int StepNumber
        {
            get { return this.stepNumber; }
            set
            {
                stepNumber = value;
                RaisePropertyChanged(() => this.StepNumber);
            }
        }


        /// <summary>
        /// The reference is read-only; adding or removing items still notifies bindings through
        /// ObservableCollection.
        /// </summary>
        public ObservableCollection<StepModel> Steps
        {
            get { return this.steps; }
        }

    }
}
