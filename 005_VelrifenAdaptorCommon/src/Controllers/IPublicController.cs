namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Shared endpoints for server time and file uploads.
    /// </summary>
    public interface IPublicController
    {
  
        
        /// <summary>
        /// 获取服务器时间戳
        /// </summary>
        void GetTimestamp();

        /// <summary>
        /// 获取上传产生唯一标识符，用户为上传文件时传参,获取作业120秒过期，上传字符串编码方式为UTF-8
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>上传key</returns>
        string GetUploadKey(int userId);

        /// <summary>
        ///  上传录音
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="uploadKey">上传key</param>
        /// <param name="file">文件</param>
        /// <param name="type">录音类型。默认homework</param>
        void uploadOneVoice(int userId, string uploadKey, string file, string type = "homework");

        /// <summary>
        /// 上传一张图片
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="uploadKey">uploadKey</param>
        /// <param name="file">文件</param>
        /// <param name="type">图片类型。默认homework</param>
        void uploadOneImage(int userId, string uploadKey, string file, string type = "homework");
    }
}
