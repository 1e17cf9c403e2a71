/*
 * Registers the TinyMapper bindings from the server models to the homework models: classes,
 * published homework with its voice notes, students and submitted work. CreateBing must run
 * before any TinyMapper.Map call between these types; HomeworkModule.Initialize runs it.
 */
using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Homework.Models;
using Nelibur.ObjectMapper;

namespace Velrifen.TeacherSimple.Homework.Helper
{
    public static class MapHelper
    {
        public static void CreateBing()
        {
            TinyMapper.Bind<ClassModel, MyClassInfo>(config =>
            {
                config.Bind(x => x.classId, y => y.ID);
                config.Bind(x => x.name, y => y.Name);
                config.Bind(x => x.rowNum, y => y.RowCount);
                config.Bind(x => x.columnNum, y => y.ColumnCount);
            });
            TinyMapper.Bind<HomeWorkVoiceModel, MyHomeWorkVoiceInfo>(config =>
            {
                config.Bind(x => x.voicePath, y => y.VoicePath);
            });
            TinyMapper.Bind<HomeWorkPublishModel, MyHomeWorkPublishInfo>(config =>
            {
                config.Bind(x => x.homeworkId, y => y.HomeworkID);
                config.Bind(x => x.content, y => y.Content);
                config.Bind(x => x.publisherName, y => y.PublisherName);
                config.Bind(x => x.createTime, y => y.CreateTime);
                config.Bind(x => x.endTime, y => y.EndTimestamp);
                config.Bind(x => x.completeNum, y => y.CompleteNum);
                config.Bind(x => x.totalNum, y => y.TotalNum);
                config.Bind(x => x.imagePath, y => y.ImagePath);
                config.Bind(x => x.imageThumbPath, y => y.ImageThumbPath);
                config.Bind(x => x.voiceData, y => y.VoiceData);
                config.Bind(x => x.iconImage, y => y.SubjectImageUrl);
            });
            TinyMapper.Bind<StudentModel, MyStudentInfo>(config =>
            {
                config.Bind(x => x.userId, y => y.ID);
                config.Bind(x => x.realName, y => y.Name);
                config.Bind(x => x.portrait, y => y.Portrait);
            });
            TinyMapper.Bind<HomeworkSubmitDetailModel, MyHomeworkSubmitDetailInfo>(config =>
            {
                config.Bind(x => x.userId, y => y.StuID);
                config.Bind(x => x.voice, y => y.Voice);
                config.Bind(x => x.content, y => y.Content);
                config.Bind(x => x.imagePath, y => y.ImagePath);
            });
            // The views map whole lists with Map<TTarget>, which finds only bound pairs.
            TinyMapper.Bind<List<ClassModel>, List<MyClassInfo>>();
            TinyMapper.Bind<List<HomeWorkPublishModel>, List<MyHomeWorkPublishInfo>>();
            TinyMapper.Bind<List<StudentModel>, List<MyStudentInfo>>();
            TinyMapper.Bind<List<HomeworkSubmitDetailModel>, List<MyHomeworkSubmitDetailInfo>>();
        }
    }
}
