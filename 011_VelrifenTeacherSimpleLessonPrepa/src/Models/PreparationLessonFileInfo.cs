/*
 * Describes one file of a lesson, with where it is saved and the answers attached to it. The
 * answers appear twice, as the AnswerIds string and as the Answers array, and no code here keeps
 * the two in step. Every setter stores its value and raises PropertyChanged for that property.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class PreparationLessonFileInfo : NotificationObject
    {
        private int id;
        private string name;
        /// <summary>
        /// Path and extension are separate fields; nothing here joins them or checks that SavePath
        /// already ends with Ext.
        /// </summary>
        private string savePath;
        private string ext;
        /// <summary>
        /// A raw int code with no enum or check here, so any value is stored.
        /// </summary>
        private int type;
        private string answerIds;
        /// <summary>
        /// An array, so changing an element in place raises no notification; only assigning a new
        /// array through Answers does. A null array is stored as given.
        /// </summary>
        private PreparationLessonAnswerInfo[] answers;

        /// <summary>
        /// 文件ID
        /// </summary>
        public int ID
        {
            get { return this.id; }
            set 
            {
                this.id = value;
                RaisePropertyChanged(() => this.ID);
            }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set 
            {
                this.name = value;
                RaisePropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// 文件保存路径
        /// </summary>
        public string SavePath
        {
            get { return this.savePath; }
            set 
            {
                this.savePath = value;
                RaisePropertyChanged(() => this.SavePath);
            }
        }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string Ext
        {
            get { return this.ext; }
            set 
            {
                this.ext = value;
                RaisePropertyChanged(() => this.Ext);
            }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public int Type
        {
            get { return this.type; }
            set 
            {
                this.type = value;
                RaisePropertyChanged(() => this.Type);
            }
        }

        /// <summary>
        /// 文件答案，用“|”分割
        /// </summary>
        public string AnswerIds
        {
            get { return this.answerIds; }
            set 
            {
                this.answerIds = value;
                RaisePropertyChanged(() => this.AnswerIds);
            }
        }

        /// <summary>
        /// 答案数组
        /// </summary>
        public PreparationLessonAnswerInfo[] Answers
        {
            get { return this.answers; }
            set 
            {
                this.answers = value;
                RaisePropertyChanged(() => this.Answers);
            }
        }
    }
}
