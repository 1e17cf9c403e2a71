using System;

namespace Velrifen.Adaptor.Common.Models
{
    public class RegisterStateModel
    {
        /// <summary>
        /// 激活码
        /// </summary>
        public String activateCode { get; set; }

        /// <summary>
        /// 注册码
        /// </summary>
        public string registerCode { get; set; }
    }
}
