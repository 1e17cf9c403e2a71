/*
 * Per-tile view model holding the student shown, the number the score animation displays, and a
 * reference to the enclosing MainView, which the tile's Loaded handler fills in. Each property
 * raises a change notification, and NonShared gives every tile its own instance.
 */
using Velrifen.TeacherSimple.StudentFile.Models;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// 学生视图的视图模型
    /// </summary>
    [Export(typeof(StudentItemViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class StudentItemViewModel: NotificationObject
    {
        //学生文件模块的引用
        private MainView mainView;
        //我的学生实体
        private MyStudentData studentData;
        //评分
        private int tempResult;
        /// <summary>
        /// 学生文件模块的引用
        /// </summary>
        public MainView MainView
        {
            get
            {
                return mainView;
            }

            set
            {
                mainView = value;
                this.RaisePropertyChanged(() => this.MainView);
            }
        }

        /// <summary>
        /// 我的学生实体
        /// </summary>
        public MyStudentData StudentData
        {
            get
            {
                return studentData;
            }

            set
            {
                studentData = value;
                this.RaisePropertyChanged(() => this.StudentData);
            }
        }

        /// <summary>
        /// 评分
        /// </summary>
        public int TempResult
        {
            get
            {
                return tempResult;
            }

            // Set by ShowAnimation just before the animation starts; the notification updates the
            // bound TextBlock.
            set
            {
                tempResult = value;
                this.RaisePropertyChanged(() => this.TempResult);
            }
        }
    }
}
