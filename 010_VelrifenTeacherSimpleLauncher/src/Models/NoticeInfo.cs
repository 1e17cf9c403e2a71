/*
 * A received notice that is both bindable and stored as an OrmLite row. Every setter raises
 * PropertyChanged, so bound views update when a field changes. NoticeManager fills the fields from
 * one IM message callback together with the current class binding.
 */
using Microsoft.Practices.Prism.ViewModel;
using ServiceStack.DataAnnotations;
using System;

namespace Velrifen.TeacherSimple.Launcher.Models
{
    /// <summary>
    /// Maps the class to a table named Notice.
    /// </summary>
    [Alias("Notice")]
    public class NoticeInfo : NotificationObject
    {
        /// <summary>
        /// The database assigns the ID on insert, so new notices start with 0 until they are saved.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public long ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                this.RaisePropertyChanged(() => this.ID);
            }
        }

        long id;
        int classID;
        /// <summary>
        /// ClassID and DeviceID are copied from the class binding that was active when the message
        /// arrived.
        /// </summary>
        public int ClassID
        {
            get
            {
                return classID;
            }
            set
            {
                this.classID = value;
                this.RaisePropertyChanged(() => this.ClassID);
            }
        }

        long timeSpan;
        /// <summary>
        /// A long taken from the IM callback's timespan argument, not a System.TimeSpan.
        /// </summary>
        public long TimeSpan
        {
            get
            {
                return timeSpan;
            }
            set
            {
                timeSpan = value;
                this.RaisePropertyChanged(() => this.TimeSpan);
            }
        }
        long localTime;
        /// <summary>
        /// The moment the notice was received on this device, as converted by
        /// TimeHelper.DateTimeToUTC.
        /// </summary>
        public long LocalTime
        {
            get
            {
                return localTime;
            }
            set
            {
                localTime = value;
                this.RaisePropertyChanged(() => this.LocalTime);
            }
        }
        string msgID;
        /// <summary>
        /// The IM message id, decoded from UTF-8.
        /// </summary>
        public string MsgID
        {
            get
            {
                return msgID;
            }
            set
            {
                msgID = value;
                this.RaisePropertyChanged(() => this.MsgID);
            }
        }

        

        string msg;
        public string Msg
        {
            get
            {
                return msg;
            }
            set
            {
                msg = value;
                this.RaisePropertyChanged(() => this.Msg);
            }
        }
        int deviceID;
        public int DeviceID
        {
            get
            {
                return deviceID;
            }
            set
            {
                deviceID = value;
                this.RaisePropertyChanged(() => this.DeviceID);
            }
        }
        string fromID;
        public string FromID
        {
            get
            {
                return fromID;
            }
            set
            {
                fromID = value;
                this.RaisePropertyChanged(() => this.FromID);
            }
        }
        string toID;
        public string ToID
        {
            get
            {
                return toID;
            }
            set
            {
                toID = value;
                this.RaisePropertyChanged(() => this.ToID);
            }
        }
        string ext;
        /// <summary>
        /// The raw ext JSON text from the message, or null when the message had none.
        /// </summary>
        public string Ext
        {
            get
            {
                return ext;
            }
            set
            {
                ext = value;
                this.RaisePropertyChanged(() => this.Ext);
            }
        }

        int category;
        /// <summary>
        /// Read from the ext JSON's "type" value; it stays 0 when that value is missing or cannot
        /// be read.
        /// </summary>
        public int Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
                this.RaisePropertyChanged(() => this.Category);
            }
        }

        int msgType;
        /// <summary>
        /// MsgType holds the IM message body type, and Duration holds the duration argument passed
        /// with the message.
        /// </summary>
        public int MsgType
        {
            get
            {
                return msgType;
            }
            set
            {
                msgType = value;
                this.RaisePropertyChanged(() => this.MsgType);
            }
        }

        int duration;
        public int Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
                this.RaisePropertyChanged(() => this.Duration);
            }
        }
        int rotation;
        /// <summary>
        /// The -1 default applies to the database column. An object built in memory still starts at
        /// 0 until a value is assigned.
        /// </summary>
        [Default(-1)]
        public int Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
                this.RaisePropertyChanged(() => this.Rotation);
            }
        }

        string displayName;
        /// <summary>
        /// The sender's display name, with the bracketed prefix marker already removed by
        /// NoticeManager, or null when none was sent.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                this.RaisePropertyChanged(() => this.DisplayName);
            }
        }

    }
}
