using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Utility.HttpSupport;
using Xunit;

namespace Utility.Tests
{
    public class HttpTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void KeyValueConvertEncodesPrimitivesOnly()
        {
            var dic = new Dictionary<string, object> { { "a", "x y&z" }, { "b", 2 }, { "c", null }, { "d", new object() } };
            Assert.Equal("a=x+y%26z&b=2", KeyValueConvert.DicToKeyValue(dic));
            Assert.Equal("name=%e5%bc%a0&id=7", KeyValueConvert.PrimitivePropertyToKeyValue(new { name = "张", id = 7, skip = new int[0] }));
        }

        [Fact]
        public void HttpMethodPostsTheFormAndTurnsFailureIntoMsgException()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                string body = null, contentType = null;
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    using (var reader = new StreamReader(ctx.Request.InputStream))
                        body = reader.ReadToEnd();
                    contentType = ctx.Request.ContentType;
                    var reply = System.Text.Encoding.UTF8.GetBytes("{\"code\":\"200\"}");
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                });
                string result = new HttpMethod().HttpPostKvFormClassUrlDic(prefix + "api/User/login",
                    new Dictionary<string, object> { { "token", "t" } }, new { userName = "u" });
                serve.Wait(5000);
                Assert.Equal("{\"code\":\"200\"}", result);
                Assert.Equal("token=t&userName=u", body);
                Assert.StartsWith("application/x-www-form-urlencoded", contentType);
            }
            Assert.Throws<MsgException>(() => new HttpMethod().HttpPostKvFormClassUrlDic(prefix, null, new { a = 1 }, "application/x-www-form-urlencoded; charset=utf-8", 5000));
        }
    }
}
