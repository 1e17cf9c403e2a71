using Velrifen.TeacherSimple.Launcher.Helper;
using Xunit;

namespace Launcher.Tests
{
    [Collection("setting.ini")]
    public class FeedbackTests
    {
        /// <summary>
        /// The page is written as UTF-8 and posts the device's register code and the version; a
        /// test server picks the test product.
        /// </summary>
        [Fact]
        public void FeedbackPageIsUtf8AndPostsTheDevice()
        {
            TestServer.UseUrl("http://school.example/api");
            string page = new TucaoHelper().Create("REG-1", "1.1.62.50417").ToString();
            Assert.Contains("<meta charset=\"UTF-8\">", page);
            Assert.Contains("https://support.qq.com/product/YOUR_PRODUCT_ID\"", page);
            Assert.Contains("name = \"openid\" value = \"REG-1\"", page);
            Assert.Contains("name = \"clientVersion\" value = \"1.1.62.50417\"", page);

            TestServer.UseUrl("http://test.school.example/api");
            Assert.Contains("https://support.qq.com/product/YOUR_TEST_PRODUCT_ID\"", new TucaoHelper().Create("REG-1", "1.1.62.50417").ToString());
        }
    }
}
