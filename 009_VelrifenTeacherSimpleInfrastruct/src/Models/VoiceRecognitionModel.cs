/*
 * Bindable pair of a timestamp and a text content. Each setter stores the value and then raises
 * PropertyChanged through Prism's NotificationObject, so bound views refresh.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    public class VoiceRecognitionModel : NotificationObject
    {
        private DateTime time;

        public DateTime Time
        {
            get 
            { 
                return time; 
            }
            set 
            { 
                time = value;
                // The setter does no comparison, so this is raised even when the value has not
                // changed.
                RaisePropertyChanged(() => Time);
            }
        }

        private string content;

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                RaisePropertyChanged(() => Content);
            }
        }
        
    }
}
