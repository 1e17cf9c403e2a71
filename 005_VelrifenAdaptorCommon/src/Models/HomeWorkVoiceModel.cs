namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 语音数据
    /// </summary>
    public class HomeWorkVoiceModel
    {
        /// <summary>
        /// 语音内容
        /// </summary>
        public string voicePath { get; set; }
        /// <summary>
        /// 语音时间
        /// </summary>
        public string voiceTime { get; set; }
        /// <summary>
        /// 语音实际时间
        /// </summary>
        public string voiceRealTime { get; set; }
    }
}
