/*
 * Holds one answer entry of a lesson file as bindable state. Each setter stores the value and then
 * raises PropertyChanged through Prism's NotificationObject, taking the property name from the
 * lambda. The setters never compare old and new values, so assigning the same value still notifies
 * listeners. Instances sit in the Answers array of PreparationLessonFileInfo.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class PreparationLessonAnswerInfo : NotificationObject
    {
        private int id;
        private int questionNum;
        private int questionType;
        /// <summary>
        /// Stored as a float, so a score such as 2.5 is exact while 0.1 is held approximately, and
        /// sums of many scores can show rounding.
        /// </summary>
        private float questionScore;
        /// <summary>
        /// StartNum and EndNum are separate fields; nothing here keeps StartNum at or below EndNum
        /// or ties either one to QuestionNum.
        /// </summary>
        private int startNum;
        private int endNum;
        /// <summary>
        /// Kept as the whole joined string; no code here splits it or checks the part count against
        /// OptionNum.
        /// </summary>
        private string answerGroup;
        private int optionNum;

        /// <summary>
        /// 答案ID
        /// </summary>
        public int ID
        {
            get { return this.id; }
            set
            {
                this.id = value;
                // The lambda must name this same property, or bindings that listen for ID are
                // never told of the change.
                RaisePropertyChanged(() => this.ID);
            }
        }

        /// <summary>
        /// 题号
        /// </summary>
        public int QuestionNum
        {
            get { return this.questionNum; }
            set
            {
                this.questionNum = value;
                RaisePropertyChanged(() => this.QuestionNum);
            }
        }

        /// <summary>
        /// 试题类型
        /// </summary>
        public int QuestionType
        {
            get { return this.questionType; }
            set
            {
                this.questionType = value;
                RaisePropertyChanged(() => this.QuestionType);
            }
        }

        /// <summary>
        /// 题目分数
        /// </summary>
        public float QuestionScore
        {
            get { return this.questionScore; }
            set
            {
                this.questionScore = value;
                RaisePropertyChanged(() => this.QuestionScore);
            }
        }

        /// <summary>
        /// 答案开始题号
        /// </summary>
        public int StartNum
        {
            get { return this.startNum; }
            set
            {
                this.startNum = value;
                RaisePropertyChanged(() => this.StartNum);
            }
        }

        /// <summary>
        /// 答案结束题号
        /// </summary>
        public int EndNum
        {
            get { return this.endNum; }
            set
            {
                this.endNum = value;
                RaisePropertyChanged(() => this.EndNum);
            }
        }

        /// <summary>
        /// 答案，用“|”分割
        /// </summary>
        public string AnswerGroup
        {
            get { return this.answerGroup; }
            set
            {
                this.answerGroup = value;
                RaisePropertyChanged(() => this.AnswerGroup);
            }
        }

        /// <summary>
        /// 选择题选项数量（如果是问答题此项值等于0）
        /// </summary>
        public int OptionNum
        {
            get { return this.optionNum; }
            set
            {
                this.optionNum = value;
                RaisePropertyChanged(() => this.OptionNum);
            }
        }
    }
}
