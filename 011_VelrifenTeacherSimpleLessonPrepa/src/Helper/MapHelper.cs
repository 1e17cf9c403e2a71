/*
 * Registers two-way TinyMapper bindings between the local lesson models and the server models:
 * answer sheets, lesson files, lessons, class teachers and class subjects. CreateBing must run
 * before any TinyMapper.Map call between these pairs. Each pair is bound in both directions with
 * the same property pairs, so a field added on one side needs a bind in both blocks. The file
 * bindings carry answer collections, the lesson bindings carry file collections and the subject
 * bindings carry teacher lists, and each element type has its own pair bound here.
 */
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.LessonPreparation.Models;
using Nelibur.ObjectMapper;
using System;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.LessonPreparation.Helper
{
    public static class MapHelper
    {
        /// <summary>
        /// 创建映射
        /// </summary>
        public static void CreateBing()
        {
            //预习回答映射
            TinyMapper.Bind<PreparationLessonAnswerInfo, PreparationLessonAnswerModel>(config =>
                {
                    // Explicit binds are needed because the two sides name the same value with
                    // different case or wording.
                    config.Bind(x => x.ID, y => y.id);
                    config.Bind(x => x.OptionNum, y => y.optionNum);
                    // QuestionNum pairs with the model property spelled queationNum, so renaming
                    // either side silently drops this value.
                    config.Bind(x => x.QuestionNum, y => y.queationNum);
                    config.Bind(x => x.QuestionScore, y => y.questionScore);
                    config.Bind(x => x.QuestionType, y => y.questionType);
                    // The range is named StartNum and EndNum locally but startNo and endNo on the
                    // model.
                    config.Bind(x => x.StartNum, y => y.startNo);
                    config.Bind(x => x.EndNum, y => y.endNo);
                    config.Bind(x => x.AnswerGroup, y => y.answerGroup);
                });
            // This reverse block mirrors the one above pair for pair; keep both in step.
            TinyMapper.Bind<PreparationLessonAnswerModel, PreparationLessonAnswerInfo>(config =>
                {
                    config.Bind(x => x.id, y => y.ID);
                    config.Bind(x => x.optionNum, y => y.OptionNum);
                    config.Bind(x => x.queationNum, y => y.QuestionNum);
                    config.Bind(x => x.questionScore, y => y.QuestionScore);
                    config.Bind(x => x.questionType, y => y.QuestionType);
                    config.Bind(x => x.startNo, y => y.StartNum);
                    config.Bind(x => x.endNo, y => y.EndNum);
                    config.Bind(x => x.answerGroup, y => y.AnswerGroup);
                });
            //预习课件映射
            TinyMapper.Bind<PreparationLessonFileInfo, PreparationLessonFileModel>(config =>
                {
                    // A file's ID is the model's fileId and its Name is the model's oldName.
                    config.Bind(x => x.ID, y => y.fileId);
                    config.Bind(x => x.Name, y => y.oldName);
                    config.Bind(x => x.Ext, y => y.fileExt);
                    config.Bind(x => x.Type, y => y.type);
                    config.Bind(x => x.SavePath, y => y.savePath);
                    config.Bind(x => x.AnswerIds, y => y.answerIds);
                    // Answers is a collection whose elements map through the answer binding above.
                    config.Bind(x => x.Answers, y => y.answers);
                });
            TinyMapper.Bind<PreparationLessonFileModel, PreparationLessonFileInfo>(config =>
                {
                    config.Bind(x => x.fileId, y => y.ID);
                    config.Bind(x => x.oldName, y => y.Name);
                    config.Bind(x => x.fileExt, y => y.Ext);
                    config.Bind(x => x.type, y => y.Type);
                    config.Bind(x => x.savePath, y => y.SavePath);
                    config.Bind(x => x.answerIds, y => y.AnswerIds);
                    config.Bind(x => x.answers, y => y.Answers);
                });
            TinyMapper.Bind<PreparationLessonInfo, PreparationLessonModel>(config =>
                {
                    // A lesson's subject is carried only as an ID, which the model calls subject.
                    config.Bind(x => x.ID,y=>y.id);
                    config.Bind(x => x.Title, y => y.title);
                    config.Bind(x => x.SubjectID, y => y.subject);
                    // Files maps to the model's file collection, element by element through the
                    // file bindings.
                    config.Bind(x => x.Files, y => y.file);
                    config.Bind(x => x.Portrait, y => y.portrait);
                    config.Bind(x => x.RealName, y => y.realName);
                    config.Bind(x => x.UserID, y => y.userId);
                });
            TinyMapper.Bind<PreparationLessonModel, PreparationLessonInfo>(config =>
                {
                    config.Bind(x => x.id, y => y.ID);
                    config.Bind(x => x.title, y => y.Title);
                    config.Bind(x => x.subject, y => y.SubjectID);
                    config.Bind(x => x.file, y => y.Files);
                    config.Bind(x => x.portrait, y => y.Portrait);
                    config.Bind(x => x.realName, y => y.RealName);
                    config.Bind(x => x.userId, y => y.UserID);
                });
            //班级老师映射
            TinyMapper.Bind<UserModel, MyTeacherInfo>(config =>
                {
                    // Only ID and Name are bound explicitly for a teacher.
                    config.Bind(x => x.userId, y => y.ID);
                    config.Bind(x => x.realName, y => y.Name);
                });
            TinyMapper.Bind<MyTeacherInfo, UserModel>(config =>
                {
                    config.Bind(x => x.ID, y => y.userId);
                    config.Bind(x => x.Name, y => y.realName);
                });
            //班级科目映射
            TinyMapper.Bind<ClassSubjectModel, MySubjectInfo>(config =>
                {
                    // A subject's ID comes from the model's subject field.
                    config.Bind(x => x.subject, y => y.ID);
                    config.Bind(x => x.subjectName, y => y.SubjectName);
                    // teacherList elements map through the UserModel and MyTeacherInfo bindings.
                    config.Bind(x => x.teacherList, y => y.Teachers);
                });
            TinyMapper.Bind<MySubjectInfo, ClassSubjectModel>(config =>
                {
                    config.Bind(x => x.SubjectName, y => y.subjectName);
                    config.Bind(x => x.ID, y => y.subject);
                    config.Bind(x => x.Teachers, y => y.teacherList);
                });
        }
    }
}
