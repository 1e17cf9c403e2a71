using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using HttpCommon.Helper;
using HttpCommon.MyUtility;
using HttpCommon.Properties;
using Newtonsoft.Json;
using Xunit;

namespace HttpCommon.Tests
{
    public class HttpHelperTests
    {
        [Fact]
        public void ReturnDataReadsTheSchoolEnvelope()
        {
            var r = JsonConvert.DeserializeObject<ReturnData>("{\"code\":\"200\",\"msg\":\"ok\",\"data\":{\"id\":5},\"nums\":\"3\"}");
            Assert.Equal(ResponseConstants.Success, r.Code);
            Assert.Equal("ok", r.Msg);
            Assert.Equal("3", r.Nums);
            Assert.Equal(5, (int)((Newtonsoft.Json.Linq.JObject)r.Data)["id"]);
            Assert.Equal("{\"code\":\"110\",\"msg\":\"参数\",\"data\":null,\"nums\":null}",
                JsonConvert.SerializeObject(new ReturnData { Code = ResponseConstants.Error, Msg = Resources.Http_ParaError }));
        }

        [Fact]
        public void ResourcesHoldTheErrorTexts()
        {
            Assert.Equal("Content-Type", Resources.Http_ContentTypeError);
            Assert.Equal("参数", Resources.Http_ParaError);
        }

        [Fact]
        public void MultipartParserSplitsFieldsAndFiles()
        {
            string body = "--XyZ\r\n" +
                "Content-Disposition: form-data; name=\"userName\"\r\n\r\n" +
                "张三\r\n" +
                "--XyZ\r\n" +
                "Content-Disposition: form-data; name=\"photo\"; filename=\"a.jpg\"\r\n" +
                "Content-Type: image/jpeg\r\n\r\n" +
                "JPEGDATA\r\n" +
                "--XyZ--\r\n";
            var parser = new MultipartParser();
            parser.Parse(new MemoryStream(Encoding.UTF8.GetBytes(body)), "multipart/form-data; boundary=XyZ");

            var field = Assert.Single(parser.Contents);
            Assert.Equal("userName", field.FieldName);
            Assert.Equal("张三", field.FieldValue);
            var file = Assert.Single(parser.Files);
            Assert.Equal("photo", file.FieldName);
            Assert.Equal("a.jpg", file.FileName);
            Assert.Equal("JPEGDATA", new StreamReader(file.FileData).ReadToEnd());
        }

        [Fact]
        public void ParaHelperTakesPresentFieldsAndRejectsMissingOnes()
        {
            string userName = null, password = null;
            var form = new NameValueCollection { { "userName", "li" } };
            Assert.True(ParaHelper.Validate(form, ref userName, () => userName));
            Assert.Equal("li", userName);
            Assert.False(ParaHelper.Validate(form, ref password, () => password));
            Assert.Null(password);

            string code = null, classId = null;
            var parts = new List<MultipartParserData> { new MultipartParserData { FieldName = "code", FieldValue = "9" } };
            Assert.True(ParaHelper.Validate(parts, ref code, () => code));
            Assert.Equal("9", code);
            Assert.False(ParaHelper.Validate(parts, ref classId, () => classId));

            Assert.Throws<System.ArgumentException>(() => ParaHelper.ExtractFieldName(() => userName.Length));
        }
    }
}
