/*
 * Registers TinyMapper bindings that convert between the camel-cased server models from
 * Velrifen.Adaptor.Common and the local Pascal-cased models, in both directions for each pair. Each
 * Bind call pairs a source member with a target member whose name differs, such as classId to
 * ClassID or realName to Name. These bindings live in TinyMapper's static configuration, shared by
 * the whole process, so CreateBing has to run before any Map call on these types relies on them.
 */
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.StudentFile.Models;
using Nelibur.ObjectMapper;
using System;
using System.Collections.Generic;

namespace Velrifen.TeacherSimple.StudentFile.Helper
{
    public static class MapHelper
    {
        /// <summary>
        /// Each pair is bound twice, once per direction, so a record taken from the server can be
        /// mapped to a local model and later mapped back with the same fields.
        /// </summary>
        public static void CreateBing()
        {
            // This student binding renames fields rather than only recasing them: realName becomes
            // Name and userId becomes ID, so matching by name alone would leave these unfilled.
            TinyMapper.Bind<MyStudentInfo, StudentModel>(config =>
            {
                config.Bind(x => x.ClassID, y => y.classId);
                config.Bind(x => x.Name, y => y.realName);
                config.Bind(x => x.ID, y => y.userId);
                config.Bind(x => x.Portrait, y => y.portrait);
                config.Bind(x => x.UserName, y => y.userName);
            });
            TinyMapper.Bind<StudentModel, MyStudentInfo>(config =>
            {
                config.Bind(x => x.classId, y => y.ClassID);
                config.Bind(x => x.realName, y => y.Name);
                config.Bind(x => x.userId, y => y.ID);
                config.Bind(x => x.portrait, y => y.Portrait);
                config.Bind(x => x.userName, y => y.UserName);
            });
            TinyMapper.Bind<AttendanceMomentModel, AttendanceMomentInfo>(config =>
            {
                config.Bind(x => x.startTime, y => y.StartTime);
                config.Bind(x => x.endTime, y => y.EndTime);
                config.Bind(x => x.type, y => y.Type);
            });
            TinyMapper.Bind<AttendanceMomentInfo, AttendanceMomentModel>(config =>
            {
                config.Bind(x => x.StartTime, y => y.startTime);
                config.Bind(x => x.EndTime, y => y.endTime);
                config.Bind(x => x.Type, y => y.type);
            });
            TinyMapper.Bind<AttendanceResultDetailModel, AttendanceResultDetailInfo>(config =>
            {
                config.Bind(x => x.normal, y => y.Normal);
                config.Bind(x => x.result, y => y.Result);
                config.Bind(x => x.type, y => y.Type);
            });
            TinyMapper.Bind<AttendanceResultDetailInfo, AttendanceResultDetailModel>(config =>
            {
                config.Bind(x => x.Normal, y => y.normal);
                config.Bind(x => x.Result, y => y.result);
                config.Bind(x => x.Type, y => y.type);
            });
            TinyMapper.Bind<AttendanceResultUserModel, AttendanceResultUserInfo>(config =>
            {
                // The user's clockDetail moves into Detail; the per-entry detail types it may hold
                // are bound just above.
                config.Bind(x => x.clockDetail, y => y.Detail);
                config.Bind(x => x.userId, y => y.UserID);
            });
            TinyMapper.Bind<AttendanceResultUserInfo, AttendanceResultUserModel>(config =>
            {
                config.Bind(x => x.Detail, y => y.clockDetail);
                config.Bind(x => x.UserID, y => y.userId);
            });
            //班主任
            TinyMapper.Bind<UserModel, TeacherInfo>(config =>
            {
                // Only user ID, real name and school ID are paired for the teacher, which are all
                // the properties TeacherInfo has.
                config.Bind(x => x.userId, y => y.UserID);
                config.Bind(x => x.realName, y => y.RealName);
                config.Bind(x => x.schoolId, y => y.SchoolID);
            });

            TinyMapper.Bind<TeacherInfo, UserModel>(config =>
            {
                config.Bind(x => x.UserID, y => y.userId);
                config.Bind(x => x.RealName, y => y.realName);
                config.Bind(x => x.SchoolID, y => y.schoolId);
            });
            // MainView maps whole lists, which TinyMapper 3 maps only for a bound list pair.
            TinyMapper.Bind<List<UserModel>, List<TeacherInfo>>();
            TinyMapper.Bind<List<StudentModel>, List<MyStudentInfo>>();
        }
    }
}
