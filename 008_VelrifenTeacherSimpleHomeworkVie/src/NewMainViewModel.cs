/*
 * Backs the class homework cards. It is the class homework list's view model (class, cards,
 * network settings re-set to refresh bindings, the current card and the voice-note command) plus
 * whether there is any card and whether the "more" overlay for the current card is open.
 */
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Homework.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(NewMainViewModel))]
    public class NewMainViewModel : ClassHomeworkViewModel
    {
        private bool hasData;
        private bool isShowMore;

        public bool HasData
        {
            get { return hasData; }
            set { hasData = value; RaisePropertyChanged(() => HasData); }
        }

        public bool IsShowMore
        {
            get { return isShowMore; }
            set { isShowMore = value; RaisePropertyChanged(() => IsShowMore); }
        }
    }
}
