using System.Collections.Generic;

namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 老师备课列表
    /// </summary>
    public class PreparationLessonModel
    {
        /// <summary>
        /// Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 备课名
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string realName { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string portrait { get; set; }
        /// <summary>
        /// 学校Id
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        /// 年级Id
        /// </summary>
        public string grade { get; set; }
        /// <summary>
        /// 科目标识
        /// </summary>
        public string subject { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string versionId { get; set; }
        /// <summary>
        /// 章节Id
        /// </summary>
        public string chapterId { get; set; }
        /// <summary>
        /// 子章节Id
        /// </summary>
        public string sonChapterId { get; set; }
        /// <summary>
        /// 备课说明
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 文件Id
        /// </summary>
        public string fileIds { get; set; }
        /// <summary>
        /// 文件类型列表
        /// </summary>
        public string fileTypes { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createAt { get; set; }
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<PreparationLessonFileModel> file { get; set; }
    }
}
