/*
 * Holds a step's position and whether it is the active step, and raises change notices so bound
 * views update when either one is set.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LinkGuide.Models
{
    public class StepModel :NotificationObject
    {
        private int index;

        public int Index
        {
            get { return index; }
            set
            {
                // The notice fires on every set, even when the value is unchanged.
                this.index = value;
                RaisePropertyChanged(() => Index);
            }
        }

       
        private bool isActive;

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                this.isActive = value;
             RaisePropertyChanged(()=>IsActive);
            }
        }
    }
}
