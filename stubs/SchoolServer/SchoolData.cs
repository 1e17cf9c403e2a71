// Stand-in for the school web server that 005's adaptors call: its data and the calls it answers.
// The data (users, schools with their zones and grades, classes with their subjects, students,
// homework, lesson preparations, lives, clocks, conduct items and logs, activations, released
// versions, the demo account, device bindings) is loaded from a JSON file and kept in memory; QR
// codes, device bindings, clock states, conduct logs and uploaded activation logs change with the calls. Answers only the calls the adaptors make, plus Qrcode/ScanQrcode, which
// stands for the phone app confirming a scanned code. Files the data names lie in FilesDir; paths the
// client hands to its downloader unchanged (portraits, submitted work) are answered as absolute URLs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SchoolServer
{
    public class SchoolData
    {
        private static readonly string[] CompleteStatus = { "2", "3", "6" };
        private readonly JObject db;
        private readonly object locker = new object();
        // uploaded QR code -> null while waiting, the confirming user's id once scanned
        private readonly Dictionary<string, string> qrcodes = new Dictionary<string, string>();
        private int nextDeviceId;
        // this server's address as the current call reached it, e.g. "http://localhost:8080"
        private string baseUrl = "";

        public SchoolData(JObject db)
        {
            this.db = db;
            if (!(db["bindings"] is JArray))
                db["bindings"] = new JArray();
            nextDeviceId = Table("bindings").Select(b => (int)Long(S(b, "deviceId"))).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>The folder of the files the data names: "files" beside the data file.</summary>
        public string FilesDir { get; private set; }

        public static SchoolData Load(string file)
        {
            return new SchoolData(JObject.Parse(File.ReadAllText(file, Encoding.UTF8))) { FilesDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), "files") };
        }

        public Reply Handle(string controller, string action, NameValueCollection f, string baseUrl = "")
        {
            lock (locker)
            {
                this.baseUrl = baseUrl;
                switch ((controller + "/" + action).ToLowerInvariant())
                {
                    case "user/login": return Login(f);
                    case "user/getuserinfobyimid": return UserByImId(f);
                    case "qrcode/uploadqrcode": return UploadQrcode(f);
                    case "qrcode/getqrcodestatus": return QrcodeStatus(f);
                    case "qrcode/scanqrcode": return ScanQrcode(f);
                    case "class/getclasslist": return ClassList(f);
                    case "class/getteacherbyclassid": return TeacherList(f);
                    case "class/getstudentbyclassid": return Students(f);
                    case "class/getstudentposition": return Positions(f);
                    case "homework/getteacherhomework": return TeacherHomework(f);
                    case "homework/studentstatus": return StudentStatus(f);
                    case "homework/getcompletehomework": return CompleteHomework(f);
                    case "lesson/getclasslessonsubject": return ClassSubjects(f);
                    case "lesson/getprelessonlist": return LessonList(f);
                    case "lesson/getprelessondetail": return LessonDetail(f);
                    case "classbrand/bindbranddevice": return Bind(f);
                    case "classbrand/unbindbranddevice": return Unbind(f);
                    case "classbrand/getclassinfobybranddevice": return ClassByDevice(f);
                    case "classbrand/getlivelist": return LiveList(f);
                    case "classbrand/getdemouser": return DemoUser();
                    case "classbrand/getclocksetting": return ClockSetting(f);
                    case "classbrand/getclockdetailbydate": return ClockDetail(f);
                    case "classbrand/changeclocknormal": return ChangeClockNormal(f);
                    case "monitor/getschoollist": return SchoolList(f);
                    case "monitor/getschoolzonelist": return ZoneList(f);
                    case "monitor/getgradelist": return GradeList(f);
                    case "monitor/getclasslist": return SchoolClassList(f);
                    case "pcstudentmien/getmienmixinfo": return MienMix(f);
                    case "pcstudentmien/getscorelogbyclassid": return ClassMienLog(f);
                    case "studentmienlog/getscorelog": return StudentMienLog(f);
                    case "studentmienlog/addscore": return ChangeScore(f, 1);
                    case "studentmienlog/subscore": return ChangeScore(f, -1);
                    case "activatecode/getactivateinfo": return ActivateInfo(f);
                    case "activatecode/uploadactivateddata": return UploadActivated(f);
                    case "app/getlatestversion": return LatestVersion(f);
                    case "intelligentdevice/getuserlist": return DeviceUsers(f);
                    default: return new Reply("404", "no such call: " + controller + "/" + action, null);
                }
            }
        }

        #region users and QR codes

        private Reply Login(NameValueCollection f)
        {
            JObject u = Find("users", "userName", f["userName"]);
            if (u == null || S(u, "password") != f["password"])
                return Fail("用户名或密码错误");
            return Ok(UserOut(u, false));
        }

        private Reply UserByImId(NameValueCollection f)
        {
            JObject u = Find("users", "imId", f["imId"]);
            return u == null ? Fail("用户不存在") : Ok(UserOut(u, false));
        }

        private Reply UploadQrcode(NameValueCollection f)
        {
            string code = f["code"];
            if (string.IsNullOrEmpty(code))
                return Fail("二维码为空");
            if (!qrcodes.ContainsKey(code))
                qrcodes[code] = null;
            return new Reply("220", "ok", null);
        }

        private Reply QrcodeStatus(NameValueCollection f)
        {
            string code = f["code"] ?? "";
            string userId;
            if (!qrcodes.TryGetValue(code, out userId))
                return new Reply("1102", "二维码无效", null);
            if (userId == null)
                return new Reply("1101", "等待扫码", null);
            qrcodes.Remove(code);
            return Ok(UserOut(Find("users", "userId", userId), true));
        }

        private Reply ScanQrcode(NameValueCollection f)
        {
            string code = f["code"] ?? "", userId;
            if (!qrcodes.TryGetValue(code, out userId) || userId != null)
                return Fail("二维码无效");
            JObject u = Find("users", "userName", f["userName"]);
            if (u == null || S(u, "password") != f["password"])
                return Fail("用户名或密码错误");
            qrcodes[code] = S(u, "userId");
            return Ok(null);
        }

        private Reply UserList(JObject cls)
        {
            return Ok(new JArray(Table("users").Where(u => Has(cls, "teachers", S(u, "userId"))).Select(u => UserOut(u, false))));
        }

        #endregion

        #region classes, students, homework

        private Reply ClassList(NameValueCollection f)
        {
            return Ok(new JArray(Table("classes").Where(c => Has(c, "teachers", f["tchID"]))
                .Select(c => Pick(c, "grade", "classId", "name", "classNumber", "gradeYear", "schoolId", "rowNum", "columnNum"))));
        }

        private Reply TeacherList(NameValueCollection f)
        {
            JObject c = Find("classes", "classId", f["classId"]);
            return c == null ? Fail("班级不存在") : UserList(c);
        }

        private Reply Students(NameValueCollection f)
        {
            if (Find("classes", "classId", f["classId"]) == null)
                return Fail("班级不存在");
            var list = Where("students", "classId", f["classId"]).Select(s => Pick(s, "userId", "classId", "realName", "portrait", "userName", "schoolId"));
            var groups = new JArray();
            groups.Add(new JArray(list));
            return Ok(groups);
        }

        private Reply Positions(NameValueCollection f)
        {
            if (Find("classes", "classId", f["classId"]) == null)
                return Fail("班级不存在");
            var list = Where("students", "classId", f["classId"]).Where(s => s["posX"] != null)
                .Select(s => new JObject { ["studentId"] = s["userId"], ["posX"] = s["posX"], ["posY"] = s["posY"] });
            return Ok(new JArray(list));
        }

        private Reply TeacherHomework(NameValueCollection f)
        {
            var list = Where("homework", "classId", f["classId"]).OrderByDescending(h => Long(S(h, "createTime"))).ToList();
            if (f["page"] != null)
            {
                int page = (int)Long(f["page"]), size = (int)Long(f["pageSize"]);
                return Ok(new JArray(list.Skip((page - 1) * size).Take(size).Select(PublishOut)), list.Count.ToString());
            }
            // bounds are local midnights; the end day counts whole
            long begin = Long(f["beginTime"]), end = Long(f["endTime"]) + 86400;
            return Ok(new JArray(list.Where(h => S(h, "publisherId") == f["userId"]
                && Long(S(h, "createTime")) >= begin && Long(S(h, "createTime")) < end).Select(PublishOut)));
        }

        private JObject PublishOut(JObject h)
        {
            JObject o = Pick(h, "content", "homeworkId", "endTime", "createTime", "subjectId", "subjectName", "publisherId",
                "imagePath", "iconImage", "imageThumbPath", "voiceData");
            JObject publisher = Find("users", "userId", S(h, "publisherId"));
            o["publisherName"] = publisher == null ? null : publisher["realName"];
            o["totalNum"] = Subs(h).Count().ToString();
            o["completeNum"] = Subs(h).Count(IsComplete).ToString();
            return o;
        }

        private Reply StudentStatus(NameValueCollection f)
        {
            JObject h = Find("homework", "homeworkId", f["homeWorkId"]);
            if (h == null)
                return Fail("作业不存在");
            Func<JObject, JObject> status = s =>
            {
                JObject o = Pick(s, "incId", "userId", "isRemind", "status", "statusUpdateTime", "statusInfo");
                JObject student = Find("students", "userId", S(s, "userId"));
                o["realName"] = student == null ? null : student["realName"];
                return o;
            };
            return Ok(new JArray(new JObject
            {
                ["complete"] = new JArray(Subs(h).Where(IsComplete).Select(status)),
                ["notComplete"] = new JArray(Subs(h).Where(s => !IsComplete(s)).Select(status))
            }));
        }

        private Reply CompleteHomework(NameValueCollection f)
        {
            JObject h = Table("homework").FirstOrDefault(x => Subs(x).Any(s => S(s, "incId") == f["id"]));
            JObject sub = h == null ? null : Subs(h).First(s => S(s, "incId") == f["id"]);
            if (sub == null || !IsComplete(sub))
                return Fail("作业未提交");
            JObject o = Pick(sub, "incId", "userId", "statusUpdateTime", "content", "imagePath", "voice");
            if (o["imagePath"] is JArray)
                o["imagePath"] = new JArray(o["imagePath"].Select(Url));
            foreach (JObject voice in (o["voice"] as JArray ?? new JArray()).OfType<JObject>())
                voice["voicePath"] = Url(voice["voicePath"]);
            o["homeworkId"] = h["homeworkId"];
            JObject student = Find("students", "userId", S(sub, "userId"));
            o["realName"] = student == null ? null : student["realName"];
            o["homeworkDetail"] = new JObject
            {
                ["subjectName"] = h["subjectName"],
                ["subjectUrl"] = h["subjectUrl"],
                ["endTimestamp"] = Long(S(h, "endTime")),
                ["content"] = h["content"],
                ["imagePath"] = h["imagePath"],
                ["thumbImagePath"] = h["imageThumbPath"],
                ["voice"] = h["voiceData"]
            };
            return Ok(new JArray(o));
        }

        private static IEnumerable<JObject> Subs(JObject h)
        {
            return (h["submissions"] as JArray ?? new JArray()).OfType<JObject>();
        }

        private static bool IsComplete(JObject sub)
        {
            return CompleteStatus.Contains(S(sub, "status"));
        }

        /// <summary>The class's subjects, each with its teachers.</summary>
        private Reply ClassSubjects(NameValueCollection f)
        {
            JObject c = Find("classes", "classId", f["classId"]);
            if (c == null)
                return Fail("班级不存在");
            return Ok(new JArray((c["subjects"] as JArray ?? new JArray()).OfType<JObject>().Select(s => new JObject
            {
                ["subject"] = s["subject"],
                ["subjectName"] = s["subjectName"],
                ["teacherList"] = new JArray(Table("users").Where(u => Has(s, "teachers", S(u, "userId"))).Select(u => UserOut(u, false)))
            })));
        }

        /// <summary>A page of the lessons shared with the class in the subject, newest first, by the given teacher when one is given; without files.</summary>
        private Reply LessonList(NameValueCollection f)
        {
            var list = Table("lessons").Where(l => Has(l, "classIds", f["classId"]) && S(l, "subject") == f["subjectId"]
                && (f["teacherId"] == null || S(l, "userId") == f["teacherId"])).OrderByDescending(l => Long(S(l, "createAt"))).ToList();
            int page = (int)Long(f["page"]), size = (int)Long(f["pageSize"]);
            return Ok(new JArray(list.Skip((page - 1) * size).Take(size).Select(l => LessonOut(l, false))), list.Count.ToString());
        }

        private Reply LessonDetail(NameValueCollection f)
        {
            JObject l = Find("lessons", "id", f["preId"]);
            if (l == null || S(l, "userId") != f["userId"])
                return Fail("备课不存在");
            return Ok(LessonOut(l, true));
        }

        private JObject LessonOut(JObject l, bool withFiles)
        {
            JObject o = Pick(l, "id", "title", "userId", "schoolId", "grade", "subject", "versionId", "chapterId", "sonChapterId",
                "remark", "status", "fileTypes", "createAt");
            JObject author = Find("users", "userId", S(l, "userId"));
            o["realName"] = author == null ? null : author["realName"];
            o["portrait"] = author == null ? null : Url(author["portrait"]);
            JArray files = l["file"] as JArray ?? new JArray();
            o["fileIds"] = string.Join(",", files.Select(x => S(x, "fileId")));
            if (withFiles)
                o["file"] = files.DeepClone();
            return o;
        }

        #endregion

        #region class-brand devices and attendance

        private Reply Bind(NameValueCollection f)
        {
            JObject c = Find("classes", "classId", f["classId"]);
            if (c == null)
                return Fail("班级不存在");
            if (Find("users", "userId", f["userId"]) == null)
                return Fail("用户不存在");
            if (!MayManage(f["userId"], c))
                return Fail("无权绑定该班级");
            string brandDeviceId = f["brandDeviceId"];
            if (string.IsNullOrEmpty(brandDeviceId))
                return Fail("班牌编号为空");
            JObject old = Find("bindings", "brandDeviceId", brandDeviceId);
            var b = new JObject
            {
                ["brandDeviceId"] = brandDeviceId,
                ["classId"] = f["classId"],
                ["userId"] = f["userId"],
                ["deviceId"] = old == null ? (nextDeviceId++).ToString() : S(old, "deviceId")
            };
            foreach (string key in new[] { "osVersion", "version", "mac", "cpuName", "cpuSpeed", "cpuCount", "osName", "diskSize", "memorize" })
                b[key] = f[key];
            if (old != null)
                old.Remove();
            ((JArray)db["bindings"]).Add(b);
            return Ok(null);
        }

        private Reply Unbind(NameValueCollection f)
        {
            JObject b = Find("bindings", "brandDeviceId", f["brandDeviceId"]);
            if (b == null)
                return Fail("班牌未绑定");
            if (S(b, "userId") != f["userId"] && !MayManage(f["userId"], Find("classes", "classId", S(b, "classId"))))
                return Fail("无权解绑该班牌");
            b.Remove();
            return Ok(null);
        }

        private Reply ClassByDevice(NameValueCollection f)
        {
            JObject b = Find("bindings", "brandDeviceId", f["brandDeviceId"]);
            JObject c = b == null ? null : Find("classes", "classId", S(b, "classId"));
            if (c == null)
                return Fail("班牌未绑定");
            JObject o = Pick(c, "classId", "name", "rowNum", "columnNum");
            o["deviceId"] = b["deviceId"];
            o["deviceName"] = b["deviceName"];
            o["userName"] = c["imUserName"];
            o["password"] = c["imPassword"];
            return Ok(o);
        }

        private Reply LiveList(NameValueCollection f)
        {
            JObject b = Find("bindings", "brandDeviceId", f["brandDeviceId"]);
            if (b == null || S(b, "classId") != f["classId"])
                return Fail("班牌未绑定该班级");
            int page = (int)Long(f["pageNow"]), size = (int)Long(f["pageSize"]);
            var list = Where("lives", "classId", f["classId"]).OrderByDescending(l => Long(S(l, "createTime"))).ToList();
            return Ok(new JArray(list.Skip((page - 1) * size).Take(size).Select(l => Pick(l, "id", "title", "url", "time", "createTime"))),
                list.Count.ToString());
        }

        private Reply DemoUser()
        {
            JObject demo = db["demo"] as JObject;
            JObject u = demo == null ? null : Find("users", "userId", S(demo, "userId"));
            JObject c = demo == null ? null : Find("classes", "classId", S(demo, "classId"));
            if (u == null || c == null)
                return Fail("没有演示账号");
            return Ok(new JObject { ["userId"] = u["userId"], ["className"] = c["name"], ["userName"] = u["userName"], ["classId"] = c["classId"] });
        }

        private Reply ClockSetting(NameValueCollection f)
        {
            JObject c = Find("classes", "classId", f["classId"]);
            if (c == null)
                return Fail("班级不存在");
            return c["clockSetting"] is JObject ? Ok(c["clockSetting"].DeepClone()) : Fail("未设置考勤时刻");
        }

        private Reply ClockDetail(NameValueCollection f)
        {
            if (Find("classes", "classId", f["classId"]) == null)
                return Fail("班级不存在");
            string date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Long(f["time"])).ToLocalTime().ToString("yyyy-MM-dd");
            var list = Where("students", "classId", f["classId"]).Select(s => new JObject
            {
                ["userId"] = s["userId"],
                ["realName"] = s["realName"],
                ["clockDetail"] = new JArray(Where("clocks", "userId", S(s, "userId"))
                    .Where(k => S(k, "date") == date && S(k, "type") == f["type"])
                    .Select(k => Pick(k, "result", "date", "id", "method", "normal", "type")))
            });
            return Ok(new JObject { ["date"] = date, ["list"] = new JArray(list) });
        }

        /// <summary>Sets each student's state for the period on the day of its time, adding the clock when there is none.</summary>
        private Reply ChangeClockNormal(NameValueCollection f)
        {
            JArray list = JToken.Parse(f["data"] ?? "null") as JArray;
            if (list == null)
                return Fail("数据为空");
            if (list.Any(d => Find("students", "userId", S(d, "userId")) == null))
                return Fail("学生不存在");
            foreach (JToken d in list)
            {
                string date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Long(S(d, "time"))).ToLocalTime().ToString("yyyy-MM-dd");
                JObject k = Where("clocks", "userId", S(d, "userId")).FirstOrDefault(c => S(c, "date") == date && S(c, "type") == S(d, "clockType"));
                if (k == null)
                {
                    k = new JObject { ["id"] = NextId("clocks"), ["userId"] = d["userId"], ["date"] = date, ["type"] = d["clockType"] };
                    ((JArray)db["clocks"]).Add(k);
                }
                k["normal"] = d["normal"];
            }
            return Ok(null);
        }

        private Reply DeviceUsers(NameValueCollection f)
        {
            JObject b = Find("bindings", "deviceId", f["deiceId"]);
            JObject c = b == null ? null : Find("classes", "classId", S(b, "classId"));
            return c == null ? Fail("设备不存在") : UserList(c);
        }

        /// <summary>A class's teachers and the managers of its school may bind and unbind its devices.</summary>
        private bool MayManage(string userId, JObject cls)
        {
            if (cls == null)
                return false;
            JObject school = Find("schools", "schoolId", S(cls, "schoolId"));
            return Has(cls, "teachers", userId) || (school != null && Has(school, "managers", userId));
        }

        #endregion

        #region schools, conduct, activation

        private Reply SchoolList(NameValueCollection f)
        {
            return Ok(new JArray(Table("schools").Where(s => Has(s, "managers", f["userID"])).Select(s => Pick(s, "schoolId", "name"))));
        }

        private Reply ZoneList(NameValueCollection f)
        {
            JObject s = Find("schools", "schoolId", f["schoolId"]);
            if (s == null)
                return Fail("学校不存在");
            return Ok(new JArray((s["zones"] as JArray ?? new JArray()).OfType<JObject>().Select(z =>
            {
                JObject o = Pick(z, "schoolZoneId", "schoolZoneName");
                o["schoolId"] = s["schoolId"];
                return o;
            })));
        }

        /// <summary>The school's grades that have a class in the zone.</summary>
        private Reply GradeList(NameValueCollection f)
        {
            JObject s = Find("schools", "schoolId", f["schoolID"]);
            if (s == null)
                return Fail("学校不存在");
            var classes = ZoneClasses(f["schoolID"], f["schoolZoneID"]).ToList();
            return Ok(new JArray((s["grades"] as JArray ?? new JArray()).OfType<JObject>()
                .Where(g => classes.Any(c => S(c, "grade") == S(g, "grade"))).Select(g =>
                {
                    JObject o = Pick(g, "grade", "gradeName");
                    o["schoolId"] = s["schoolId"];
                    o["schoolZoneId"] = f["schoolZoneID"];
                    return o;
                })));
        }

        private Reply SchoolClassList(NameValueCollection f)
        {
            if (Find("schools", "schoolId", f["schoolID"]) == null)
                return Fail("学校不存在");
            return Ok(new JArray(ZoneClasses(f["schoolID"], f["schoolZoneID"]).Where(c => S(c, "grade") == f["gradeID"])
                .Select(c => Pick(c, "grade", "classId", "name", "classNumber", "gradeYear", "schoolId", "rowNum", "columnNum"))));
        }

        private IEnumerable<JObject> ZoneClasses(string schoolId, string zoneId)
        {
            return Where("classes", "schoolId", schoolId).Where(c => S(c, "schoolZoneId") == zoneId);
        }

        private Reply MienMix(NameValueCollection f)
        {
            if (Find("classes", "classId", f["classId"]) == null)
                return Fail("班级不存在");
            var students = Where("students", "classId", f["classId"]).Select(s =>
            {
                var logs = Where("mienLogs", "studentId", S(s, "userId")).ToList();
                var scores = logs.GroupBy(l => S(l, "mienId")).Select(g =>
                {
                    JObject mien = Find("miens", "id", g.Key);
                    return new JObject
                    {
                        ["score"] = g.Sum(l => Long(S(l, "score"))).ToString(),
                        ["mienId"] = g.Key,
                        ["mienName"] = mien == null ? null : mien["name"]
                    };
                });
                JObject o = Pick(s, "userId", "classId", "realName", "portrait", "sex");
                o["totalScore"] = logs.Sum(l => Long(S(l, "score"))).ToString();
                o["mienScore"] = new JArray(scores);
                return o;
            });
            return Ok(new JObject
            {
                ["categoryList"] = new JArray(Table("mienCategories").Select(c => Pick(c, "id", "name", "sort"))),
                ["mienList"] = new JArray(Table("miens").Select(m => Pick(m, "id", "name", "categoryId", "pic", "score", "sort"))),
                ["studentList"] = new JArray(students)
            });
        }

        private Reply ClassMienLog(NameValueCollection f)
        {
            if (Find("classes", "classId", f["classId"]) == null)
                return Fail("班级不存在");
            var ids = new HashSet<string>(Where("students", "classId", f["classId"]).Select(s => S(s, "userId")));
            long until = Long(f["dateTime"]);
            return Ok(new JArray(Table("mienLogs").Where(l => ids.Contains(S(l, "studentId")) && Long(S(l, "createTime")) <= until)
                .OrderByDescending(l => Long(S(l, "createTime"))).Select(LogOut)));
        }

        private Reply StudentMienLog(NameValueCollection f)
        {
            JObject s = Find("students", "userId", f["studentID"]);
            if (s == null || S(s, "classId") != f["classID"])
                return Fail("学生不存在");
            var logs = Where("mienLogs", "studentId", f["studentID"]).OrderByDescending(l => Long(S(l, "createTime"))).ToList();
            int page = (int)Long(f["p"]), size = (int)Long(f["size"]);
            long add = logs.Select(l => Long(S(l, "score"))).Where(x => x > 0).Sum();
            long sub = logs.Select(l => Long(S(l, "score"))).Where(x => x < 0).Sum();
            return Ok(new JObject
            {
                ["totalScore"] = new JObject { ["totalScore"] = (add + sub).ToString(), ["addScore"] = add.ToString(), ["subScore"] = sub.ToString() },
                ["detail"] = new JArray(logs.Skip((page - 1) * size).Take(size).Select(LogOut))
            }, logs.Count.ToString());
        }

        /// <summary>Logs the item's score (sign 1) or its negation (sign -1) for the student, by the calling teacher, now.</summary>
        private Reply ChangeScore(NameValueCollection f, int sign)
        {
            JObject s = Find("students", "userId", f["studentID"]);
            if (s == null || S(s, "classId") != f["classID"])
                return Fail("学生不存在");
            JObject mien = Find("miens", "id", f["mienID"]);
            if (mien == null)
                return Fail("评价项不存在");
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            string id = NextId("mienLogs");
            ((JArray)db["mienLogs"]).Add(new JObject
            {
                ["id"] = id,
                ["studentId"] = f["studentID"],
                ["createTime"] = now.ToString(),
                ["teacherId"] = f["userID"],
                ["schoolId"] = f["schoolID"],
                ["classId"] = f["classID"],
                ["categoryId"] = f["categoryID"],
                ["dataType"] = "1",
                ["mienId"] = f["mienID"],
                ["score"] = (sign * Long(S(mien, "score"))).ToString(),
                ["content"] = ""
            });
            return Ok(null);
        }

        private JObject LogOut(JObject l)
        {
            JObject o = Pick(l, "id", "studentId", "createTime", "teacherId", "dataType", "score", "content");
            JObject teacher = Find("users", "userId", S(l, "teacherId"));
            JObject mien = Find("miens", "id", S(l, "mienId"));
            JObject category = mien == null ? null : Find("mienCategories", "id", S(mien, "categoryId"));
            o["teacherName"] = teacher == null ? null : teacher["realName"];
            o["mienName"] = mien == null ? null : mien["name"];
            o["pic"] = mien == null ? null : mien["pic"];
            o["categoryName"] = category == null ? null : category["name"];
            o["voice"] = l["voice"] ?? new JArray();
            return o;
        }

        private Reply ActivateInfo(NameValueCollection f)
        {
            JObject a = Find("activations", "registerCode", f["registerCode"]);
            return a == null ? Fail("该注册码未激活") : Ok(Pick(a, "activateCode", "registerCode"));
        }

        /// <summary>Keeps the uploaded activation log.</summary>
        private Reply UploadActivated(NameValueCollection f)
        {
            var log = new JObject { ["id"] = NextId("activatedLogs") };
            foreach (string key in new[] { "registerCode", "type", "provience", "city", "activatedTime", "ip" })
                log[key] = f[key];
            ((JArray)db["activatedLogs"]).Add(log);
            return Ok(null);
        }

        private Reply LatestVersion(NameValueCollection f)
        {
            JObject v = Table("versions").FirstOrDefault(x => S(x, "platForm") == f["platForm"] && S(x, "port") == f["port"]);
            return v == null ? Fail("没有发布的版本") : Ok(Pick(v, "appVersion", "url", "note"));
        }

        #endregion

        #region helpers

        private static Reply Ok(JToken data, string nums = null)
        {
            return new Reply("200", "ok", data, nums);
        }

        private static Reply Fail(string msg)
        {
            return new Reply("110", msg, null);
        }

        private JObject UserOut(JObject u, bool withPassword)
        {
            JObject o = Pick(u, "userId", "realName", "imId", "portrait", "userName", "schoolId");
            if (withPassword)
                o["password"] = u["password"];
            return o;
        }

        /// <summary>One more than the highest id in the table, which is created when absent.</summary>
        private string NextId(string table)
        {
            if (!(db[table] is JArray))
                db[table] = new JArray();
            return (Table(table).Select(o => Long(S(o, "id"))).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        private IEnumerable<JObject> Table(string name)
        {
            return (db[name] as JArray ?? new JArray()).OfType<JObject>();
        }

        private IEnumerable<JObject> Where(string table, string key, string value)
        {
            return Table(table).Where(o => value != null && S(o, key) == value);
        }

        private JObject Find(string table, string key, string value)
        {
            return Where(table, key, value).FirstOrDefault();
        }

        private static string S(JToken o, string key)
        {
            JToken t = o[key];
            return t == null || t.Type == JTokenType.Null ? null : t.ToString();
        }

        private static long Long(string s)
        {
            long v;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        private static bool Has(JObject o, string listKey, string value)
        {
            JArray a = o[listKey] as JArray;
            return a != null && value != null && a.Any(t => t.ToString() == value);
        }

        /// <summary>Copies the keys present; a portrait is made absolute (see Url).</summary>
        private JObject Pick(JObject o, params string[] keys)
        {
            var r = new JObject();
            foreach (string k in keys)
                if (o[k] != null)
                    r[k] = k == "portrait" ? Url(o[k]) : o[k].DeepClone();
            return r;
        }

        /// <summary>A relative file path made absolute on this server's address; empty and absolute ones are kept.</summary>
        private JToken Url(JToken path)
        {
            string p = path == null || path.Type == JTokenType.Null ? null : path.ToString();
            if (string.IsNullOrEmpty(p) || p.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                return path == null ? null : path.DeepClone();
            return baseUrl + "/" + p;
        }

        #endregion
    }
}
