/*
 * Static helpers for HTTP traffic: calling a URL with GET or POST and returning the reply text,
 * uploading a file as multipart form data, and downloading a URL to a local file, either through
 * HttpWebRequest or through WebClient. The HttpWebRequest-based methods first ask the Windows
 * WinINet API, via CheckNetwork, whether the machine is connected and skip the request when it is
 * not; the WebClient methods do no such check. The private constructor keeps the class from being
 * instantiated.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace JtWebDogNet
{
    /// <summary>
    /// 客户端请求工具
    /// </summary>
    public class HttpCilentManager
    {
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        #region 客户端请求REST接口
        private HttpCilentManager()
        {
        }

        /// <summary>
        /// 利用HttpWebRequest请求REST接口
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string InvokeWebapi_HttpWebRequest(string url, string type) //"POST" or "GET"
        {
            // Without a connection the literal text "No Network" is returned, while any failure
            // during the request yields "", so callers can tell the two apart.
            if (!CheckNetwork())
            {
                return "No Network";
            }

            try
            {
                //HttpWebRequest 是 WebRequest 的派生类，可通过 PUBLIC 构造函数来创建 HttpWebRequest
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = type;
                // Timeout is in milliseconds: 15 seconds to get the response.
                request.Timeout = 15000;
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                System.Text.Encoding encoding = Encoding.UTF8;

                if (type.ToLower() == "post")
                {
                    string s = "";
                    // A POST here sends an empty body, so ContentLength is 0.
                    byte[] data = encoding.GetBytes(s);
                    //设置请求数据长度  
                    request.ContentLength = data.Length;
                    //获取一个用于写入请求数据的Stream对象  
                    Stream newStream = request.GetRequestStream();
                    //想流中写入数据  
                    newStream.Write(data, 0, data.Length);
                    //关闭流  
                    newStream.Close();
                }
                //HttpWebResponse 从 Internet 资源返回响应。 
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //生成一个Stream对象来读取响应内容  
                //读取响应内容  
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    // The reply body is decoded as UTF-8 whatever charset the server declares.
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        
        /// <summary>
        /// HttpWebRequest Post上传文件
        /// </summary>
        /// <param name="url">http接口地址</param>
        /// <param name="fileFullPathName">上传文件完整路径名</param>
        public static void UpLoadFile(string url, string fileFullPathName)
        {
            // With no connection the method returns silently, so the caller cannot tell the upload
            // was skipped.
            if (!CheckNetwork()) return;

            // The tick count in hex differs from call to call.
            string boundary = DateTime.Now.Ticks.ToString("X"); // 随机分隔线
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(new Uri(url));
            httpReq.Method = "POST";
            httpReq.AllowWriteStreamBuffering = false; //对发送的数据不使用缓存
            httpReq.Timeout = 300000; //设置获得响应的超时时间（300秒）
            httpReq.ContentType = "multipart/form-data; boundary=" + boundary;

            FileStream fileStream = new FileStream(fileFullPathName, FileMode.Open, FileAccess.Read);
            BinaryReader binaryReader = new BinaryReader(fileStream);

            string _boundary = "--" + boundary;
            string formdataTemplate = _boundary +
                                    "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"" +
                                    "\r\nContent-Type: application/octet-stream\r\n\r\n";
            // The {1} placeholder in the template receives the bare file name from
            // Path.GetFileName.
            string strperReg = string.Format(formdataTemplate, "file", Path.GetFileName(fileFullPathName));
             //post请求的表单头
            byte[] boundarybytes = Encoding.UTF8.GetBytes(strperReg);//
            byte[] endbytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n ");//以给定的编码格式编码字符串

            //请求长度 = 文件长度 + 请求表单头长度 + 请求表单尾长度
            long length = fileStream.Length + boundarybytes.Length + endbytes.Length;
            // With write buffering off, the length must be known before GetRequestStream, so it is
            // the exact sum of header, file and tail bytes; e.g. a 10,000-byte file with a
            // 150-byte header and 40-byte tail gives 10,190.
            httpReq.ContentLength = length; //设置请求长度

            try
            {
                int bufferLength = 4096;//每次上传4k
                byte[] buffer = new byte[bufferLength];

                //已上传的字节数
                long offset = 0;
                int size = binaryReader.Read(buffer, 0, bufferLength);
                Stream postStream = httpReq.GetRequestStream();
                //发送请求头部消息
                postStream.Write(boundarybytes, 0, boundarybytes.Length);
                // The file is streamed in 4096-byte reads until Read returns 0; a 10,000-byte file
                // goes out as 4096, 4096 and 1808 bytes.
                while (size > 0)
                {
                    postStream.Write(buffer, 0, size);
                    offset += size;
                    size = binaryReader.Read(buffer, 0, bufferLength);
                }
                //添加尾部边界
                postStream.Write(endbytes, 0, endbytes.Length);
                postStream.Close();//发送

                string _responseText = "";
                // Getting the response completes the request; an error status raises a
                // WebException, which the catch answers with Abort before rethrowing.
                using (HttpWebResponse httpResp = (HttpWebResponse)httpReq.GetResponse())
                {
                    Stream stream = httpResp.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                    _responseText = streamReader.ReadToEnd();
                    httpResp.Close();
                    streamReader.Close();
                }
            }
            catch (Exception)
            { httpReq.Abort(); throw; } // 释放请求及其连接
            finally
            {
                // The file stream and its reader are closed whether the upload succeeds or fails.
                fileStream.Close();
                binaryReader.Close();
            }
        }

        public static void DownLoadFile(string url, string fileFullPathName)
        {
            // Without a connection nothing is downloaded and no error is raised.
            if (CheckNetwork())
            {
                try
                {
                    HttpWebRequest Myrq = WebRequest.Create(url) as HttpWebRequest;
                    // The reply and the file are closed also when the reading fails.
                    using (HttpWebResponse myrp = Myrq.GetResponse() as HttpWebResponse)
                    using (FileStream newFile
                        = new FileStream(fileFullPathName, FileMode.Create, FileAccess.Write))
                    {
                        Stream st = myrp.GetResponseStream();

                        int bytSize = 1024;
                        byte[] bytes = new byte[bytSize];
                        int downsized = 0;
                        // The reply is copied in 1024-byte reads until Read returns 0;
                        // FileMode.Create above creates the target file or truncates an existing
                        // one.
                        int osize = st.Read(bytes, 0, bytes.Length);
                        while (osize > 0)
                        {
                            downsized += osize;
                            newFile.Write(bytes, 0, osize);
                            osize = st.Read(bytes, 0, bytes.Length);
                        }
                        newFile.Close();
                        st.Close();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                return;
                }
        }

        /// <summary>
        /// WebClient Post 上传文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileFullPathName"></param>
        /// <returns></returns>
        public static void UpLoadFile_WebClient(string url, string fileFullPathName)
        {
            WebClient myWebClient = new WebClient();
            // No network check is made here, so failures surface as exceptions from WebClient.
            myWebClient.UploadFile(url, "post", fileFullPathName);
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileFullPathName"></param>
        public static void DownLoadFile_WebClient(string url, string fileFullPathName)
        {
            WebClient myWebClient = new WebClient();
            // Like UpLoadFile_WebClient, this does not consult CheckNetwork first.
            myWebClient.DownloadFile(url, fileFullPathName);
        }

        #endregion

        #region 网络状态

        /// <summary> 
        /// 检查用户网络是否连通互联网-windows校验方式
        /// </summary> 
        /// <returns></returns> 
        private static bool CheckNetwork()
        {
            int I = 0;
            return InternetGetConnectedState(ref I, 0);
        }
        #endregion
    }




}
