using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Velrifen.TeacherSimple.Login.Models;

namespace Velrifen.TeacherSimple.Login.Helper
{
    /// <summary>
    /// The accounts signed in on this PC and the last one (LastUser = its ID), kept as JSON in
    /// Data\LoginRecord.json beside the exe.
    /// </summary>
    public class LoginRecordHelper
    {
        private static readonly object locker = new object();

        public List<UserInfo> Users { get; set; } = new List<UserInfo>();
        public int LastUser { get; set; }

        private static string FileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LoginRecord.json"); }
        }

        /// <summary>
        /// The saved record, or an empty one when there is none or it can't be read.
        /// </summary>
        public static LoginRecordHelper Read()
        {
            LoginRecordHelper helper = null;
            lock (locker)
            {
                try
                {
                    if (File.Exists(FileName))
                    {
                        helper = JsonConvert.DeserializeObject<LoginRecordHelper>(File.ReadAllText(FileName));
                    }
                }
                catch { }
            }
            if (helper == null)
            {
                helper = new LoginRecordHelper();
            }
            if (helper.Users == null)
            {
                helper.Users = new List<UserInfo>();
            }
            return helper;
        }

        public static void Write(LoginRecordHelper helper)
        {
            lock (locker)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                File.WriteAllText(FileName, JsonConvert.SerializeObject(helper));
            }
        }
    }
}
