namespace Velrifen.Adaptor.Common.Models
{
    public class StudentPositionModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string studentId { get; set; }
        /// <summary>
        /// 左
        /// </summary>
        public string posX { get; set; }
        /// <summary>
        /// 上
        /// </summary>
        public string posY { get; set; }
    }
}
