namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// QR code sign-in flow: get a code, poll its status, then upload the scanned code.
    /// </summary>
    public interface IQrcodeController
    {
        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <returns>二维码</returns>
        string getQrcode();


        /// <summary>
        /// 检测二维码状态
        /// </summary>
        /// <param name="qrcode">二维码</param>
        /// <returns></returns>
        string GetQrcodeStatus(string qrcode);


        /// <summary>
        /// 扫描二维码
        /// </summary>
        /// <param name="qrcode">二维码</param>
        void UploadQrcode(string qrcode);
    }
}
