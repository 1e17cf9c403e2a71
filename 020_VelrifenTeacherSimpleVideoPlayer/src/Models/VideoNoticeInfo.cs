using Microsoft.Practices.Prism.ViewModel;
using ServiceStack.DataAnnotations;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.VideoPlayer.Models
{
    /// <summary>
    /// A live or video link pushed to a class device, stored as an OrmLite row (table VideoNotice).
    /// LocalTime and TimeSpan are Unix milliseconds; PlayTime is Unix seconds.
    /// </summary>
    [Alias("VideoNotice")]
    public class VideoNoticeInfo : NotificationObject
    {
        long id;
        [PrimaryKey]
        [AutoIncrement]
        public long ID { get { return id; } set { id = value; RaisePropertyChanged(() => ID); } }

        string brandDeviceID;
        public string BrandDeviceID { get { return brandDeviceID; } set { brandDeviceID = value; RaisePropertyChanged(() => BrandDeviceID); } }

        int classID;
        public int ClassID { get { return classID; } set { classID = value; RaisePropertyChanged(() => ClassID); } }

        long msgID;
        public long MsgID { get { return msgID; } set { msgID = value; RaisePropertyChanged(() => MsgID); } }

        long localTime;
        public long LocalTime { get { return localTime; } set { localTime = value; RaisePropertyChanged(() => LocalTime); } }

        long playTime;
        public long PlayTime { get { return playTime; } set { playTime = value; RaisePropertyChanged(() => PlayTime); RaisePropertyChanged(() => PlayCountString); } }

        long timeSpan;
        public long TimeSpan { get { return timeSpan; } set { timeSpan = value; RaisePropertyChanged(() => TimeSpan); } }

        string title;
        public string Title { get { return title; } set { title = value; RaisePropertyChanged(() => Title); } }

        string url;
        public string Url { get { return url; } set { url = value; RaisePropertyChanged(() => Url); } }

        /// <summary>
        /// The play time as the list shows it, in local time.
        /// </summary>
        [Ignore]
        public string PlayCountString
        {
            get { return TimeHelper.UTCToDateTimeS(PlayTime).ToString("MM-dd HH:mm"); }
        }
    }
}
