using Adaptor.Tests;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HttpCommon.FileDownload;
using Nelibur.ObjectMapper;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.LessonPreparation.Models;
using Xunit;
using HomeworkMapHelper = Velrifen.TeacherSimple.Homework.Helper.MapHelper;
using LessonMapHelper = Velrifen.TeacherSimple.LessonPreparation.Helper.MapHelper;

namespace Homework.Tests
{
    /// <summary>
    /// The adaptor calls the homework and lesson views make, against the stand-in school server on
    /// 127.0.0.1 (homework-data.json), mapped to the views' models through the modules' MapHelpers
    /// as the views do.
    /// </summary>
    public class MappingTests : IDisposable
    {
        static MappingTests()
        {
            // What HomeworkModule.Initialize and LessonPreparationModule.Initialize run.
            HomeworkMapHelper.CreateBing();
            LessonMapHelper.CreateBing();
        }

        private readonly TestServer server = new TestServer("homework-data.json");

        public void Dispose()
        {
            server.Dispose();
        }

        // The lesson view maps one model at a time.
        private static List<MySubjectInfo> Subjects(List<ClassSubjectModel> models)
        {
            return models.Select(x => TinyMapper.Map<MySubjectInfo>(x)).ToList();
        }

        private static List<PreparationLessonInfo> Lessons(List<PreparationLessonModel> models)
        {
            return models.Select(x => TinyMapper.Map<PreparationLessonInfo>(x)).ToList();
        }

        [Fact]
        public void HomeworkCards_PageOfClassHomeworkMapsToCards()
        {
            var adaptor = new HomeWorkAdaptor(server.Url);
            List<MyHomeWorkPublishInfo> page1 = TinyMapper.Map<List<MyHomeWorkPublishInfo>>(adaptor.GetPublishListByPage(201, 1, 1));
            List<MyHomeWorkPublishInfo> page2 = TinyMapper.Map<List<MyHomeWorkPublishInfo>>(adaptor.GetPublishListByPage(201, 2, 1));

            Assert.Equal(402, Assert.Single(page1).HomeworkID);
            MyHomeWorkPublishInfo card = Assert.Single(page2);
            Assert.Equal(401, card.HomeworkID);
            Assert.Equal("背诵第一课", card.Content);
            Assert.Equal("王老师", card.PublisherName);
            Assert.Equal(1709251200L, card.CreateTime);
            Assert.Equal(1709337600L, card.EndTimestamp);
            Assert.Equal(2, card.TotalNum);
            Assert.Equal(1, card.CompleteNum);
            Assert.Equal(new[] { "hw/401/a.jpg", "hw/401/b.jpg" }, card.ImagePath);
            Assert.Equal(new[] { "hw/401/a_t.jpg", "hw/401/b_t.jpg" }, card.ImageThumbPath);
            Assert.Equal("hw/401/v.mp3", Assert.Single(card.VoiceData).VoicePath);
            Assert.Equal("http://files.example/subject/1.png", card.SubjectImageUrl);

            Assert.Empty(TinyMapper.Map<List<MyHomeWorkPublishInfo>>(adaptor.GetPublishListByPage(201, 3, 1)));
        }

        [Fact]
        public void TeacherHomework_ClassesAndTwoWeekListMap()
        {
            List<MyClassInfo> classes = TinyMapper.Map<List<MyClassInfo>>(new ClassAdaptor(server.Url).GetClassList(102));
            Assert.Equal(new[] { 201, 202 }, classes.Select(c => c.ID));
            MyClassInfo class202 = classes[1];
            Assert.Equal("三年级二班", class202.Name);
            Assert.Equal(5, class202.RowCount);
            Assert.Equal(8, class202.ColumnCount);

            List<MyHomeWorkPublishInfo> list = TinyMapper.Map<List<MyHomeWorkPublishInfo>>(new HomeWorkAdaptor(server.Url)
                .GetPublishList(102, 201, new DateTime(2024, 3, 1), new DateTime(2024, 3, 3)));
            Assert.Equal(402, Assert.Single(list).HomeworkID);
        }

        [Fact]
        public void Roster_StudentsMapWithPortrait()
        {
            List<MyStudentInfo> students = TinyMapper.Map<List<MyStudentInfo>>(new StudentAdaptor(server.Url).GetStudentsByClassID(201));
            MyStudentInfo first = students.Single(s => s.ID == 301);
            Assert.Equal("张三", first.Name);
            Assert.Equal(server.Url + "/p/301.png", first.Portrait);
            Assert.Equal(new[] { 301, 302 }, students.Select(s => s.ID).OrderBy(i => i));
        }

        [Fact]
        public void Submissions_CompletedWorkMapsWithVoiceTextAndImages()
        {
            List<MyHomeworkSubmitDetailInfo> details = TinyMapper.Map<List<MyHomeworkSubmitDetailInfo>>(new HomeWorkAdaptor(server.Url).GetHomeWork(401));
            MyHomeworkSubmitDetailInfo detail = Assert.Single(details);
            Assert.Equal(301, detail.StuID);
            Assert.Equal("已背诵", detail.Content);
            Assert.Equal(new[] { server.Url + "/sub/501.jpg" }, detail.ImagePath);
            MyHomeWorkVoiceInfo voice = Assert.Single(detail.Voice);
            Assert.Equal(server.Url + "/sub/501.mp3", voice.VoicePath);
            Assert.Null(voice.FileFullName);

            Assert.Empty(new HomeWorkAdaptor(server.Url).GetHomeWork(402));
        }

        [Fact]
        public void LessonSubjects_ClassSubjectsMapWithTeachers()
        {
            List<MySubjectInfo> subjects = Subjects(new LessonAdaptor(server.Url).GetClassLessonSubject(201));
            Assert.Equal(new[] { 1, 2 }, subjects.Select(s => s.ID));
            Assert.Equal("数学", subjects[1].SubjectName);
            Assert.Equal(new[] { 101, 102 }, subjects[1].Teachers.Select(t => t.ID));
            Assert.Equal("李老师", subjects[1].Teachers[1].Name);

            Assert.Empty(Subjects(new LessonAdaptor(server.Url).GetClassLessonSubject(202)));
        }

        [Fact]
        public void LessonPreparations_SubjectPageMapsWithFilesAndAnswers()
        {
            var adaptor = new LessonAdaptor(server.Url);
            List<PreparationLessonInfo> chinese = Lessons(adaptor.GetPreparations(0, 1, 201, 1, 10));
            PreparationLessonInfo lesson = Assert.Single(chinese);
            Assert.Equal(901, lesson.ID);
            Assert.Equal("古诗两首", lesson.Title);
            Assert.Equal(1, lesson.SubjectID);
            Assert.Equal(101, lesson.UserID);
            Assert.Equal("王老师", lesson.RealName);
            Assert.Equal(new[] { 11, 12 }, lesson.Files.Select(f => f.ID));
            PreparationLessonFileInfo file = lesson.Files[0];
            Assert.Equal("古诗两首.pptx", file.Name);
            Assert.Equal("pptx", file.Ext);
            Assert.Equal("lesson/901/11.pptx", file.SavePath);
            PreparationLessonAnswerInfo answer = Assert.Single(file.Answers);
            Assert.Equal(3, answer.QuestionNum);
            Assert.Equal(1, answer.StartNum);
            Assert.Equal(5, answer.EndNum);
            Assert.Equal(2.5f, answer.QuestionScore);
            Assert.Equal("A|C", answer.AnswerGroup);

            // Newest first, paged, and only the given teacher's when one is given.
            List<PreparationLessonInfo> maths = Lessons(adaptor.GetPreparations(0, 2, 201, 1, 10));
            Assert.Equal(new[] { 903, 902 }, maths.Select(l => l.ID));
            Assert.Empty(maths[0].Files ?? new List<PreparationLessonFileInfo>());
            Assert.Equal("口诀表.docx", Assert.Single(maths[1].Files).Name);
            Assert.Equal(new[] { 902 }, Lessons(adaptor.GetPreparations(0, 2, 201, 2, 1)).Select(l => l.ID));
            Assert.Equal(new[] { 902 }, Lessons(adaptor.GetPreparations(102, 2, 201, 1, 10)).Select(l => l.ID));
        }

        // The submission detail's downloads, against the shipped sample data and its files.
        [Fact]
        public void SubmittedFilesAndPortraitsDownloadFromThePathsAsAnswered()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hw-" + Guid.NewGuid().ToString("N"));
            var statuses = new ConcurrentDictionary<string, DownLoadStatuses>();
            var downloader = new FileDownloader(5, false);
            downloader.DownloadEvent += (savePath, url, status, count, total) =>
            {
                if (status >= DownLoadStatuses.IsDownCompleted)
                    statuses[url] = status;
            };
            using (var server = new TestServer())
            {
                MyHomeworkSubmitDetailInfo detail = Assert.Single(TinyMapper.Map<List<MyHomeworkSubmitDetailInfo>>(new HomeWorkAdaptor(server.Url).GetHomeWork(401)));
                MyStudentInfo student = TinyMapper.Map<List<MyStudentInfo>>(new StudentAdaptor(server.Url).GetStudentsByClassID(201)).Single(s => s.ID == 301);
                // HomeworkDetailView hands these paths to its downloader unchanged.
                var urls = new[] { detail.ImagePath.Single(), detail.Voice.Single().VoicePath, student.Portrait };
                downloader.Start();
                foreach (string url in urls)
                    downloader.Download(Path.Combine(dir, Path.GetFileName(url)), url, 1);
                for (int i = 0; i < 100 && statuses.Count < urls.Length; i++)
                    Thread.Sleep(100);
                downloader.Stop();

                Assert.All(urls, url => Assert.Equal(DownLoadStatuses.IsDownCompleted, statuses[url]));
                string files = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files");
                Assert.Equal(File.ReadAllBytes(Path.Combine(files, "submit", "501.png")), File.ReadAllBytes(Path.Combine(dir, "501.png")));
                Assert.Equal(File.ReadAllBytes(Path.Combine(files, "voice", "501.mp3")), File.ReadAllBytes(Path.Combine(dir, "501.mp3")));
            }
            Directory.Delete(dir, true);
        }
    }
}
