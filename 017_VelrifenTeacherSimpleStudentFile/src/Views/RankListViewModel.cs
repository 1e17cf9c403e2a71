/*
 * Keeps two student leaderboards: a daily list ordered by the score changed that day, and an
 * overall list ordered by total score. OnDayRankInit and OnTotalRankInit assign ranks in one pass,
 * give tied scores the same rank and skip the ranks that follow, and publish each list's first
 * entry. OnScoreChanged then keeps the daily list in descending order as single scores change.
 * OnDayRankInit only reads the existing order, so the daily list must already be sorted by
 * ChangedScore descending; OnTotalRankInit sorts the total list itself.
 */
using Velrifen.TeacherSimple.StudentFile.Models;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;


namespace Velrifen.TeacherSimple.StudentFile.Views
{
	/// <summary>
    /// 积分记录排行榜ViewModel
    /// 0分不显示
    /// 正分正排
    /// 负分倒排
	/// </summary>
    public class RankListViewModel : NotificationObject
    {
        
        //每日积分排行榜
        //0分在中间
        private ObservableCollection<RankDayModel> dayRankList;
        /// <summary>
        /// Always the entry at index 0 of DayRankList, reassigned after every reorder so a binding
        /// can show the current leader.
        /// </summary>
        private RankDayModel dayRankFirst;
        //显示总分/当天积分
        private bool isTotalRankShow;
        public RankListViewModel()
        {
            dayRankList = new ObservableCollection<RankDayModel>();
            totalRankList = new ObservableCollection<RankTotalModel>();
            isTotalRankShow = true;
        }

        #region 每日总分排行榜
        /// <summary>
        /// 每日总分积分榜
        /// </summary>
        public ObservableCollection<RankDayModel> DayRankList
        {
            get { return dayRankList; }
        }

        public RankDayModel DayRankFirst
        {
            get { return dayRankFirst; }
            set
            {
                dayRankFirst = value;
                this.RaisePropertyChanged(() => this.DayRankFirst);

            }
        }
        #endregion
        #region 总分排行榜
        /// <summary>
        /// 显示总分/当天积分
        /// </summary>
        public bool IsTotalRankShow
        {
            get { return isTotalRankShow;}
            set
            {
                isTotalRankShow = value;
                this.RaisePropertyChanged(() => this.IsTotalRankShow);

            }
        }

        private ObservableCollection<RankTotalModel> totalRankList;
        /// <summary>
        /// 总分排行榜
        /// </summary>
        public ObservableCollection<RankTotalModel> TotalRankList
        {
            get { return totalRankList; }
        }
        private RankTotalModel totalRankFirst;
        public RankTotalModel TotalRankFirst
        {
            get { return totalRankFirst; }
            set { totalRankFirst = value; 
                this.RaisePropertyChanged(() => this.TotalRankFirst);
            
            }
        }
        #endregion
        #region 奖励记录停靠状态
        /// <summary>
        /// Only stored and announced here; nothing in this class reads it.
        /// </summary>
        private bool isFloating;
        public bool IsFloating
        {
            get { return isFloating; }
            set
            {
                isFloating = value;
                this.RaisePropertyChanged(() => this.IsFloating);

            }
        }

        #endregion
        #region 排行榜数据更新及每日排行榜中的数据修正
        /// <summary>
        /// 当积分改变时调用的方法，记录积分改变的次数和改变的积分总和
        /// </summary>
        /// <param name="stuID"></param>
        /// <param name="score"></param>
        public void OnScoreChanged(int stuID, int score)
        {
            //调用前已处理好score为正（表加分）负（表扣分）数
            RankDayModel rankModel = DayRankList.FirstOrDefault(x => x.Student.ID == stuID);
            //判断是否有值
            if (rankModel != null)
            {
                // Changed marks that this student has been scored at least once, even if the sum
                // later returns to zero; OnDayRankInit uses it to keep such a zero visible.
                rankModel.ChangedScore += score;
                rankModel.Changed = true;
                //当前位置
                int index = DayRankList.IndexOf(rankModel);
                //调整排序
                RankDayModel next = DayRankList.LastOrDefault(x => x.ChangedScore > rankModel.ChangedScore && x.Student.ID != rankModel.Student.ID);
                // next is the last other entry with a strictly higher score, so the moved entry
                // lands right after it, below every higher score and above its ties. Example with
                // scores [5,3,2]: if the 5 drops to 1, next is the 2 at index 2 and Move(0,2)
                // gives [3,2,1]; if the 2 rises to 4, next is the 5 at index 0 and Move(2,1) gives
                // [5,4,3].
                if (next != null)
                {
                    int nextIndex = DayRankList.IndexOf(next);
                    // When next lies after the entry, removing the entry shifts next up by one, so
                    // nextIndex already places the entry just after it; when next lies before, the
                    // target is nextIndex+1.
                    if (nextIndex > index)
                    {
                        DayRankList.Move(index, nextIndex);
                    }
                    else
                    {
                        DayRankList.Move(index, nextIndex+1);
                    }
                }
                else
                {
                    //没有比其分数高的，移到第一位
                    if (index != 0)
                    {
                        DayRankList.Move(index, 0);
                    }
                }
                // Rank and IsShow are not updated here; only OnDayRankInit sets them.
                DayRankFirst = DayRankList[0];
            }
        }
        /// <summary>
        /// 初始化每日排行榜的名次和显示状态
        /// </summary>
        public void OnDayRankInit()
        {
            if (DayRankList.Count > 0)
            {
                //计算名次，同分并列
                int count = 1;
                // tempScore holds the score of the current tie group, and count holds the rank
                // that group shares.
                int tempScore = DayRankList[0].ChangedScore;
                bool hasPlus = false; //是否有加分
                bool hasZero = false; //是否有0分
                bool hasMinus = false; //是否有扣分
                //以这种形式取得了数据的名次
                for (int stuIndex = 0; stuIndex < DayRankList.Count; stuIndex++)
                {
                    RankDayModel currentRankModel = DayRankList[stuIndex];
                    if (tempScore == currentRankModel.ChangedScore)
                    {
                        currentRankModel.Rank = count;
                    }
                    else
                    {
                        tempScore = currentRankModel.ChangedScore;
                        // A new score takes its position plus one as its rank, so ties skip the
                        // ranks that follow: scores [5,5,3,0] get ranks 1, 1, 3 and 4.
                        count = (stuIndex + 1);
                        currentRankModel.Rank = count;
                    }

                    // A zero is shown only if the student was scored and the changes netted out to
                    // zero; an untouched zero is hidden and recorded in hasZero.
                    if (currentRankModel.ChangedScore == 0)
                    {
                        if (currentRankModel.Changed)
                        {
                            currentRankModel.IsShow = true;
                        }
                        else
                        {
                            currentRankModel.IsShow = false;
                            hasZero = true;
                        }
                    }
                    else if (currentRankModel.ChangedScore > 0)
                    {
                        hasPlus = true;
                        currentRankModel.IsShow = true;
                    }
                    else
                    {
                        hasMinus = true;
                        currentRankModel.IsShow = true;
                    }
                }

                // When both gains and losses exist, one untouched zero is shown, so the zero level
                // appears between them. hasZero guarantees that FirstOrDefault finds such an entry
                // here.
                if (hasPlus && hasMinus && hasZero)
                {
                    DayRankList.FirstOrDefault(x => x.ChangedScore == 0 && x.Changed == false).IsShow = true;
                }
                DayRankFirst = DayRankList[0];
            }

        }
        public void OnTotalRankInit()
        {
            
            if (TotalRankList.Count > 0)
            {
                //总分集合中的数据显示更新数据源
                List<RankTotalModel> tempList = TotalRankList.OrderByDescending(x => x.StudentData.StudentScore.TotalScore).ToList();
                // The sorted copy is written back into the same collection instance because
                // TotalRankList has no setter and bound views hold this instance.
                // OrderByDescending is stable, so tied totals keep their earlier order.
                TotalRankList.Clear();
                foreach (RankTotalModel rtm in tempList)
                {
                    TotalRankList.Add(rtm);
                }

                int count = 1;
                int tempScore = TotalRankList[0].StudentData.StudentScore.TotalScore;
                for (int i = 0; i < TotalRankList.Count; i++)
                {
                    RankTotalModel ranktotallist = TotalRankList[i];
                    // Unlike the daily list, every entry is shown here, including zero totals.
                    ranktotallist.IsShow = true;
                    if (tempScore == ranktotallist.StudentData.StudentScore.TotalScore)
                    {
                        ranktotallist.Rank = count;
                    }
                    else
                    {
                        tempScore = ranktotallist.StudentData.StudentScore.TotalScore;
                        count = (i + 1);
                        ranktotallist.Rank = count;
                    }
                }
                TotalRankFirst = TotalRankList[0];
            }
             
        }
        #endregion
    }
}
