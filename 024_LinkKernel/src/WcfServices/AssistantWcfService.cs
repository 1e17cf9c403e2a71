/*
 * Serves the REST operations the classroom-assistant app calls, with one instance handling
 * concurrent requests. The login-related operations read the login wizard's state and return the
 * class or preparation list only when that step is open; otherwise they return the state alone.
 * Port hands out the TCP and UDP ports of the shared AssistantServer, starting it on demand and
 * refusing while another device is connected, and Disconnect forwards to the same server.
 * PhotoUpload saves files into a per-day folder, and PptImage serves converted slide images. Every
 * JSON reply is a ReturnData whose Code is "200" or "110".
 */
using HttpCommon;
using HttpCommon.Helper;
using HttpCommon.MyUtility;
using HttpCommon.Properties;
using Link.Infrastructure.External;
using Link.Infrastructure.Models;
using Link.Kernel.DefaultExternal;
using Link.Kernel.Proxys.Assistant;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;

namespace Link.Kernel.WcfServices
{
    /// <summary>
    /// 课堂助手服务实现
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AssistantWcfService : IAssistantWcfService
    {
        /// <summary>
        /// ppt转换文件夹
        /// </summary>
        private readonly string pptConvertCatalog;

        /// <summary>
        /// 图片接收文件夹
        /// </summary>
        private readonly string photoReceiveCatalog;

        /// <summary>
        /// The same server instance the kernel module creates in Start. Port and Disconnect act on
        /// it.
        /// </summary>
        private readonly AssistantServer assistantServer;

        /// <summary>
        /// 登录向导
        /// </summary>
        private ILoginWizard loginWizard;

        /// <summary>
        /// Serializes ImageReceive so concurrent uploads cannot pick the same file name.
        /// </summary>
        private readonly object locker = new object();

        public AssistantWcfService(string pptConvertDir, string photoReceiveDir, AssistantServer server)
        {
            this.pptConvertCatalog = pptConvertDir;
            this.photoReceiveCatalog = photoReceiveDir;
            this.assistantServer = server;

            // The first exported wizard is used. When none is exported, the default implementation
            // takes its place.
            this.loginWizard = ServiceLocator.Current.GetAllInstances<ILoginWizard>().FirstOrDefault();
            if (this.loginWizard == null)
            {
                this.loginWizard = new DefaultLoginWizardImpl();
            }
        }

        #region 登录相关接口
        /// <summary>
        /// 获取班级集合
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message Classes(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;

            // Only form-encoded bodies are read. Any other content type gets code "110", and the
            // body is left unread.
            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                // id is read from the form but not used further in this method.
                ParaHelper.Validate(HttpUtility.ParseQueryString(postData), ref id, () => id);
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            // "110" marks an earlier failure, so the login steps run only while the code is still
            // "200".
            if (returnData.Code != "110")
            {
                // The class list is returned only when the user is logged in, no class is
                // selected, and no selection is in progress. Every other state returns the state
                // with null data.
                var stateModel = this.loginWizard.GetLoginState();
                if (!stateModel.logined)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else if (stateModel.hasSelectClass)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else if (stateModel.isClassSelecting)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else
                {
                    returnData.Data = GetLoginReturn(stateModel, this.loginWizard.GetCurrentClasses());
                }
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }


        /// <summary>
        /// 获取备课包
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message Preparations(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;

            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                ParaHelper.Validate(HttpUtility.ParseQueryString(postData), ref id, () => id);
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                var stateModel = this.loginWizard.GetLoginState();
                // Preparations are listed only when logged in with a class chosen and no
                // preparation either chosen or being selected.
                if (!stateModel.logined)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else if (!stateModel.hasSelectClass)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else if (stateModel.hasSelectPreparation)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);
                }
                else if (stateModel.isPreparationSelecting)
                {
                    returnData.Data = GetLoginReturn(stateModel, null);                 
                }
                else
                {
                    returnData.Data = GetLoginReturn(stateModel, this.loginWizard.GetCurrentPreparations());
                }
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }


        /// <summary>
        /// 选择班级
        /// </summary>
        /// <returns></returns>
        public Message SelectClass(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;
            string classID = null;

            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                NameValueCollection nvc = HttpUtility.ParseQueryString(postData);
                ParaHelper.Validate(nvc, ref id, () => id);
                ParaHelper.Validate(nvc, ref classID, () => classID);
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                int lClassId = 0;
                // A missing or non-numeric classID fails TryParse and yields "110" with the
                // parameter error.
                if (int.TryParse(classID, out lClassId))
                {
                    string result = this.loginWizard.SelectClassByHttp(lClassId);
                    var stateModel = loginWizard.GetLoginState();

                    // A non-empty result returns the state as it is. An empty result marks the
                    // class selection as in progress in the reply.
                    if (!string.IsNullOrEmpty(result))
                    {
                        returnData.Data = GetLoginReturn(stateModel, null);
                    }
                    else
                    {
                        // Sets the flag on the state object sent back, so the client sees that a
                        // selection is in progress.
                        stateModel.isClassSelecting = true;
                        returnData.Data = GetLoginReturn(stateModel, null);
                    }
                }
                else
                {
                    returnData.Code = "110";
                    returnData.Msg = Resources.Http_ParaError;
                }
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }

        /// <summary>
        /// 选择备课包
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message SelectPreparation(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;
            string preparationID = null;

            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                NameValueCollection nvc = HttpUtility.ParseQueryString(postData);
                ParaHelper.Validate(nvc, ref id, () => id);
                ParaHelper.Validate(nvc, ref preparationID, () => preparationID);
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                int lPreparationId = 0;
                // Same flow as SelectClass, applied to the preparation id and the
                // preparation-selecting flag.
                if (int.TryParse(preparationID, out lPreparationId))
                {
                    string result = this.loginWizard.SelectPreparationByHttp(lPreparationId);
                    var stateModel = loginWizard.GetLoginState();

                    if (!string.IsNullOrEmpty(result))
                    {
                        returnData.Data = GetLoginReturn(stateModel, null);
                    }
                    else
                    {
                        stateModel.isPreparationSelecting = true;
                        returnData.Data = GetLoginReturn(stateModel, null);
                    }
                }
                else
                {
                    returnData.Code = "110";
                    returnData.Msg = Resources.Http_ParaError;
                }
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }
        #endregion

        /// <summary>
        /// 端口
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message Port(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;
            // type defaults to "0" when the form lacks it. It is read here but not used
            // afterwards.
            string type = "0";

            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                NameValueCollection nvc = HttpUtility.ParseQueryString(postData);
                bool isSuccess = true;
                // Only the id check decides the parameter error. A missing type keeps its default.
                isSuccess = ParaHelper.Validate(nvc, ref id, () => id);
                ParaHelper.Validate(nvc, ref type, () => type);

                if (!isSuccess)
                {
                    returnData.Code = "110";
                    returnData.Msg = Resources.Http_ParaError;
                }

            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                // A non-empty value means a device already holds the connection, so the request is
                // refused with that device's name in Msg.
                string curdeviceName = this.assistantServer.ConnectedSession;
                if (!string.IsNullOrEmpty(curdeviceName))
                {
                    returnData.Code = "110";
                    returnData.Msg = string.Format("{0} :has connected", curdeviceName);
                }
                else
                {
                    int attendId = 0;

                    if (int.TryParse(id, out attendId))
                    {
                        // Short-circuit evaluation calls Start only when the server is not already
                        // running. A failed Start returns "tcp listen failed".
                        if (!this.assistantServer.IsStarted && !this.assistantServer.Start())
                        {
                            returnData.Code = "110";
                            returnData.Msg = "tcp listen failed";
                        }
                        else
                        {
                            // The anonymous object serializes with tcpPort and udpPort fields,
                            // which the client uses to connect.
                            returnData.Data = new
                            {
                                tcpPort = this.assistantServer.LocalTcpPort,
                                udpPort = this.assistantServer.LocalUdpPort
                            };
                        }
                    }
                    else
                    {
                        returnData.Code = "110";
                        returnData.Msg = Resources.Http_ParaError;
                    }
                }

            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }


        private string ImageReceive(string ext, Stream stream)
        {
            lock (this.locker)
            {
                // Photos go into one folder per day, named with an eight-digit year-month-day
                // string under the photo catalog.
                string dateFolder = DateTime.Now.ToString("yyyyMMdd");
                string saveFolder = Path.Combine(this.photoReceiveCatalog, dateFolder);
                DirectoryInfo di = new DirectoryInfo(saveFolder);
                if (!di.Exists)
                {
                    di.Create();
                }

                // The name starts at the current file count plus one and increments until unused.
                // For example, with 3 files and ".jpg" it tries 4.jpg, then 5.jpg if 4.jpg exists.
                FileInfo[] files = di.GetFiles();
                int count = files == null ? 0 : files.Length;
                count++;

                string filename = Path.Combine(saveFolder, count.ToString() + ext);
                while (File.Exists(filename))
                {
                    filename = Path.Combine(saveFolder, (++count).ToString() + ext);
                }
                if (!File.Exists(filename))
                {
                    // The whole stream is read into memory from position 0, which needs a seekable
                    // stream with a known Length.
                    byte[] bytes = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bytes, 0, bytes.Length);
                    File.WriteAllBytes(filename, bytes);
                }

                // Returns the full path of the saved file, rebuilt from the final count.
                return Path.Combine(saveFolder, count.ToString() + ext);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                // An empty folder means the current directory. Any exception from the path calls
                // results in false.
                string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // The trailing separator keeps a sibling such as "ppt2" from matching a root
                    // of "ppt". The comparison is ordinal and ignores case.
                    root += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps the state and payload into an object that serializes with loginStateModel and data
        /// fields.
        /// </summary>
        private object GetLoginReturn(LoginStateModel loginStateModel, object data)
        {
            return new
            {
                loginStateModel = loginStateModel,
                data = data
            };
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <returns></returns>
        public Message PhotoUpload(Stream stream)
        {
            string id = null;

            ReturnData returnData = new ReturnData() { Code = "200" };

            // Uploads must be multipart. Any other content type gets code "110".
            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("multipart/form-data"))
            {
                MultipartParser mp = new MultipartParser();
                mp.Parse(stream, WebOperationContext.Current.IncomingRequest.ContentType);
                try
                {
                    // Only an exception from validating id maps to the parameter error here.
                    ParaHelper.Validate(mp.Contents, ref id, () => id);
                }
                catch
                {
                    returnData.Code = "110";
                    returnData.Msg = Resources.Http_ParaError;
                }

                if (returnData.Code != "110")
                {
                    // Only the first uploaded file is saved, and its extension comes from the
                    // client's file name.
                    var fData = mp.Files.FirstOrDefault();
                    string ext = Path.GetExtension(fData.FileName);

                    returnData.Data = ImageReceive(ext, fData.FileData);
                }
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }

        /// <summary>
        /// PPT图片
        /// </summary>
        /// <returns></returns>
        public Stream PptImage(string id, string md5, string slide)
        {
            // For example, md5 "abc" and slide "3" give <pptConvertCatalog>/abc/3.jpg.
            string imgFileName = Path.Combine(pptConvertCatalog, md5, slide + ".jpg");

            // The containment check rejects md5 or slide values containing ".." that would leave
            // the catalog. A missing or rejected file yields an empty stream.
            if (IsInsideFolder(pptConvertCatalog, imgFileName) && File.Exists(imgFileName))
            {
                // FileShare.Read lets several requests read the same slide image at once.
                return new FileStream(imgFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            return new MemoryStream();
        }


        /// <summary>
        /// 断开连接
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message Disconnect(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            string id = null;

            if (WebOperationContext.Current.IncomingRequest.ContentType != null &&
                WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                ParaHelper.Validate(HttpUtility.ParseQueryString(postData), ref id, () => id);
            }
            else
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                // Forwards the disconnect to the shared server once the content type is valid.
                assistantServer.Disconnect();
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }


        /// <summary>
        /// 获取教师信息
        /// </summary>
        /// <returns></returns>
        public Message TeacherInfo(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };
            // The content type is checked first, and the body is read only when it passes.
            if (WebOperationContext.Current.IncomingRequest.ContentType == null ||
                !WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                returnData.Code = "110";
                returnData.Msg = Resources.Http_ContentTypeError;
            }
            if (returnData.Code != "110")
            {
                StreamReader sr = new StreamReader(stream);
                string postData = sr.ReadToEnd();
                sr.Dispose();

                NameValueCollection nvc = HttpUtility.ParseQueryString(postData);
                string userId = null;
                ParaHelper.Validate(nvc, ref userId, () => userId);

                object data = this.loginWizard.GetCurrentTeacher(int.Parse(userId));
                // A null teacher is reported as "110" with a not-logged-in message. Otherwise the
                // teacher object becomes Data.
                if (data == null)
                {
                    returnData.Code = "110";
                    returnData.Msg = "Teacher haven't logined";
                }
                else
                {
                    returnData.Data = data;
                }
            }
            return JsonResponseHelper.GetJsonStream(returnData); ;
        }
    }
}
