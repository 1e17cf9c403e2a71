namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 语音数据
    /// </summary>
    public class MienVoiceModel
    {
        /// <summary>
        /// 语音时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 语音地址
        /// </summary>
        public string voicePath { get; set; }
    }
}
