/*
 * Pairs a stored score detail row with its score item definition and two temporary scores.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class StudentScoreDetailData : NotificationObject
    {
        private StudentScoreDetailInfo detail;
        public StudentScoreDetailInfo Detail
        {
            get { return detail; }
            set { detail = value; RaisePropertyChanged(() => Detail); }
        }
        
        private StudentScoreItemInfo item;
        public StudentScoreItemInfo Item
        {
            get { return item; }
            set { item = value; RaisePropertyChanged(() => Item); }
        }

        /// <summary>
        /// TempResultScore and TempOriginalScore are kept apart from Detail.Score; setting them
        /// does not change the stored row, and nothing here copies them back to it.
        /// </summary>
        private int tempResultScore;
        public int TempResultScore
        {
            get { return tempResultScore; }
            set { tempResultScore = value; RaisePropertyChanged(() => TempResultScore); }
        }

        private int tempOriginalScore;
        public int TempOriginalScore
        {
            get { return tempOriginalScore; }
            set { tempOriginalScore = value; RaisePropertyChanged(() => TempOriginalScore); }
        }
    }
}
