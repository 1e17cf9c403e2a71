/*
 * View model for the processing screen, holding progress, a message and the operation type for
 * binding. Each setter stores the value and raises a change notification through the
 * NotificationObject base, so bound controls refresh.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace SetupSimpleCustom.View
{
    /// <summary>
    /// 処理画面ViewModel
    /// </summary>
    public class ProcessViewModel : NotificationObject
    {
        /// <summary>
        ///  ProgressBar
        /// </summary>
        private int progress;
        public int Progress
        {
            get { return this.progress; }
            set
            {
                this.progress = value;
                // The notification fires even when the new value equals the old one.
                this.RaisePropertyChanged(() => this.Progress);
            }
        }

        /// <summary>
        ///  label
        /// </summary>
        private string message;
        public string Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }


        /// <summary>
        ///  操作種別
        /// </summary>
        private OperationTypes operationType;
        /// <summary>
        /// Stays at OperationTypes.None, the enum's zero default, until a caller sets it.
        /// </summary>
        public OperationTypes OperationType
        {
            get { return this.operationType; }
            set
            {
                this.operationType = value;
                this.RaisePropertyChanged(() => this.OperationType);
            }
        }


    }
}
