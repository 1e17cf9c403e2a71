/*
 * Builds an HTML page that submits a hidden form by POST to an external feedback page as soon as
 * the page's script runs. The product id in the form's URL depends on the test flag in the network
 * settings. The form sends a fixed anonymous nickname and avatar, the device register code as
 * openid, the client version, and "pc" as the OS.
 */
using Velrifen.TeacherSimple.Infrastructure.Option;
using System;
using System.Text;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class TucaoHelper
    {
        /// <summary>
        /// registerCode and version are inserted into the attribute values exactly as given. The
        /// page is returned as a StringBuilder for the caller to load.
        /// </summary>
        public StringBuilder Create(String registerCode, String version)
        {
            String productId = "YOUR_PRODUCT_ID";
            if (OptionMgr.Instance.GetSettings<NetOption>().IsTest())
            {
                productId = "YOUR_TEST_PRODUCT_ID";
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<html lang=\"en\">");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta charset=\"UTF-8\">");
            sb.AppendLine("<title>加载...</title>");
            sb.AppendLine("</head>");
            sb.AppendLine("<div>");
            sb.AppendLine("</head>");
            sb.AppendFormat("<form id = \"submitdata\" method = \"post\" action = \"https://support.qq.com/product/{0}\" >", productId);
            sb.AppendLine();
            sb.AppendLine("<input type = \"hidden\" name = \"nickname\" value = \"匿名用户\" />");
            sb.AppendLine("<input type = \"hidden\" name = \"avatar\"  value = \"http://wx.qlogo.cn/mmopen/eBhXuS1y3rCIEeLp5YtNHLISibBfee8aNHoFKA7RbjgXQB6LB8YpiaTR6XOibwZNRv5neg4dYnfnibITanHzibk6W6nDFm73etJTm/0\" />");
            sb.AppendFormat("<input type = \"hidden\" name = \"openid\" value = \"{0}\" />", registerCode);
            sb.AppendLine();
            sb.AppendFormat("<input type = \"hidden\" name = \"clientVersion\" value = \"{0}\" />", version);
            sb.AppendLine();
            sb.AppendLine("<input type = \"hidden\" name = \"os\" value = \"pc\" />");
            sb.AppendLine("</form >");
            sb.AppendLine("</div >");
            sb.AppendLine("</body >");
            // The script submits the form by its id "submitdata", so that id must match the form
            // tag above.
            sb.AppendLine("<script >");
            sb.AppendLine("document.getElementById(\"submitdata\").submit();");
            sb.AppendLine("</script >");
            sb.AppendLine("</html >");
            return sb;
        }
    }
}
