/*
 * Exposes a leaderboard view model to a scoreboard view. It creates none itself, so RankListVM
 * stays null until assigned, and NonShared gives each import a separate instance.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// 记分牌的ViewModel
    /// </summary>
    [Export(typeof(ScoreboardViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ScoreboardViewModel: NotificationObject
    {
        //排行榜VM
        private RankListViewModel rankListVM;

        /// <summary>
        /// 排行榜VM
        /// </summary>
        public RankListViewModel RankListVM
        {
            get
            {
                return rankListVM;
            }

            set
            {
                rankListVM = value;
                this.RaisePropertyChanged(() => this.RankListVM);
            }
        }
	
    }
}
