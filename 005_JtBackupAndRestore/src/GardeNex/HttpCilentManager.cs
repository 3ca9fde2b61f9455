/*
 * Talks to a remote backup store over HTTP. It builds API URLs from a fixed subdomain id, a token
 * and a product code, then uploads a file as a multipart POST, downloads a file to disk, or asks
 * for store info. GetNodeInfo sends an empty POST through InvokeWebapi_HttpWebRequest, which first
 * checks the machine's connection state and turns any failure into a message or an empty string.
 * AnalysisString then pulls the data field out of the reply by plain string splitting. The upload
 * and download helpers stream in fixed-size chunks and let exceptions reach the caller, and the
 * private constructor blocks instances of this all-static class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;


namespace GardeNex
{
    public class HttpCilentManager
    {
        /// <summary>
        /// Subdomain label placed in front of the API host name in each URL this class builds.
        /// </summary>
        private static string s_SoftId = "openstoretest1";
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int description, int reservedValue);
        private HttpCilentManager() { }
        #region Api访问
        /// <summary>
        /// 使用http请求将文件上传到服务器中
        /// </summary>
        public static string UpLoadFile(string strFilePath, string strToken, string strProductCode)
        {
            // Token and product code are appended to the query as given. The upload goes through
            // the streaming overload; an empty string is returned on success, and upload errors
            // propagate as exceptions.
            string strUrl = ("https://" + s_SoftId + ".backupservice.example/api/storedb/Add?auth=" + strToken) + "&productcode=" + strProductCode;
            UpLoadFile(strUrl, strFilePath);
            return "";
        }
        public static string DownLoadFile(string strFilePath, string strToken, string strProductCode)
        {
            // Takes the text after the last backslash as the server-side file name. With no
            // backslash, LastIndexOf gives -1 and the start index becomes 0, so "a.db" stays
            // "a.db" while "D:\t\a.db" gives "a.db".
            string strName = strFilePath.Substring(strFilePath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            string strUrl = ("https://" + s_SoftId + ".backupservice.example/api/storedb/Download?auth=" + strToken) + "&productcode=" + strProductCode + "&filename=" + strName;
            // The same full path is the local target, so the downloaded file replaces the file
            // named there.
            DownLoadFile(strUrl, strFilePath);
            return "";
        }
        public static string GetNodeInfo(string strToken, string strProductCode)
        {
            // Without a token no request is made and an empty string is returned.
            if (string.IsNullOrEmpty(strToken)) return "";
            string strData = InvokeWebapi_HttpWebRequest("https://" + s_SoftId
                    + ".backupservice.example/api/storedb/GetStoreInfo?auth=" + strToken + "&productcode="+ strProductCode, "POST");
            // An empty reply means the request threw. The no-network message is not empty, so it
            // passes on to parsing.
            if (string.IsNullOrEmpty(strData)) return "操作失败！";

            string strName, strText;//解析出内容
            AnalysisString(strData, out strName, out strText);

            // A reply lacking the text "data" counts as failure, although AnalysisString has
            // already run on it.
            if (!strData.Contains("data"))
                return "操作失败！";

            return strText;
        }
        /// <summary>
        /// Splits a flat JSON-like reply on commas instead of parsing it, so a comma inside a value
        /// splits that value. Example: {"success":true,"data":"abc"} loses its brace and splits
        /// into "success":true and "data":"abc"}. Removing the keywords and the trailing brace then
        /// gives strInfo "":true and strData "":"abc".
        /// </summary>
        public static void AnalysisString(string strText, out string strInfo, out string strData)
        {
            //进行字符串分析
            strText = strText.Replace("{", "");
            string[] strSplit = strText.Split(new char[] { ',' });
            strInfo = "";
            strData = "";
            foreach (string str in strSplit)
            {
                // Skips a piece that is only the closing brace, as when the reply has a comma
                // right before it.
                if (str.Trim() == "}") continue;

                if (str.Contains("success"))
                {
                    strInfo = str;
                    continue;
                }
                // A piece holding both words is taken as success only; a later match overwrites an
                // earlier one.
                if (str.Contains("data"))
                {
                    strData = str;
                    continue;
                }
            }
            if (strInfo.Length > 0)
            {
                strInfo = strInfo.Replace("success", "");
            }
            if (strData.Length > 0)
            {
                strData = strData.Replace("data", "");
                // Drops the last character, which for the final field is the closing brace left by
                // the split.
                strData = strData.Remove(strData.Length - 1);
            }
        }
        #endregion

        #region Http 请求
        /// <summary>
        /// Sends a request with the given method and returns the reply body read as UTF-8. A fixed
        /// failure message is returned when the system reports no connection. An empty string is
        /// returned when building, sending or reading throws, so a timeout looks the same as an
        /// empty body.
        /// </summary>
        public static string InvokeWebapi_HttpWebRequest(string url, string type)
        {
            if (!IsNetConnectAvailable()) return @"操作失败，网络异常！";
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = type;
                req.Timeout = 15000; //（单位：毫秒）
                req.ContentType = "application/x-www-form-urlencoded";

                Encoding bytes = Encoding.UTF8;

                // For POST an empty body is written with ContentLength 0; other methods send no
                // body.
                if (type.ToLower() == "post")
                {
                    string postdata = ""; // 这里的PostData是你要在"Post"提交的数据
                    byte[] b = bytes.GetBytes(postdata);
                    req.ContentLength = b.Length;
                    var stream = req.GetRequestStream();
                    stream.Write(b, 0, b.Length);
                    stream.Close();
                }

                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream(), bytes))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        #endregion
        #region 上传与下载
        /// <summary>
        /// 上传文件到服务器
        /// </summary>
        public static void UpLoadFile(string url, string fileFullPathName)
        {
            // The boundary is the current tick count in hex, so it differs between calls.
            string strBoundar = DateTime.Now.Ticks.ToString("x"); //分隔符， Flash 在这里用的是 7d1acc240d4408 然后加2个横线

            //创建连接
            System.Net.HttpWebRequest _request = (System.Net.HttpWebRequest)WebRequest.Create(new Uri(url));
            _request.Method = "post";
            // With write buffering off, bytes go straight to the connection, so ContentLength must
            // be set before the request stream is opened.
            _request.AllowWriteStreamBuffering = false;//禁用缓存
            _request.Timeout = 300000;//5分钟超时
            _request.ContentType = "multipart/form-data; boundary=" + strBoundar;
            FileStream fileStream = new FileStream(fileFullPathName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            BinaryReader br = new BinaryReader(fileStream);
            string FileHeaderTemplate = "\r\n--" + strBoundar +
               "\r\nContent-Type: application/octet-stream" +
              "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\n\r\n";
            // The template only has placeholder {1}, which is filled with the file name without
            // its folder; the first argument is ignored.
            string FileHeader = String.Format(FileHeaderTemplate, "file",
                                       System.IO.Path.GetFileName(fileFullPathName));
            byte[] FileHeaderBytes = System.Text.Encoding.UTF8.GetBytes(FileHeader);
            byte[] FileEndBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + strBoundar + "--\r\n");
            // Exact body size is header bytes plus file bytes plus closing boundary. A 10,000-byte
            // file with a 120-byte header and a 20-byte trailer gives 10,140, and the bytes
            // written must match this count.
            long length = fileStream.Length + FileHeaderBytes.Length + FileEndBytes.Length;
            _request.ContentLength = length;
            try
            {
                int buffLeng = 4096;
                byte[] buff = new byte[buffLeng];
                long size = 0;
                //读取文件    
                int n = br.Read(buff, 0, buffLeng);
                // start POSTing
                Stream postStream = _request.GetRequestStream();
                // Header first, then file chunks of at most 4096 bytes (10,000 bytes go as 4096,
                // 4096, 1808), then the closing boundary.
                postStream.Write(FileHeaderBytes, 0, FileHeaderBytes.Length);
                //loop through the file and get the bytes
                while (n > 0)
                {
                    postStream.Write(buff, 0, n);
                    size += n;

                    n = br.Read(buff, 0, buffLeng);
                }

                // add the file end bytes
                postStream.Write(FileEndBytes, 0, FileEndBytes.Length);
                postStream.Close();
                //get response     
                using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)_request.GetResponse())
                {
                    // The reply is read only to complete the exchange; its text is not returned.
                    string strResult = "";
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    //获取数据
                    strResult = sr.ReadToEnd();
                    response.Close();
                    sr.Close();
                }

            }
            catch (System.Exception)
            {
                // Errors go to the caller unchanged, and the finally block still closes the file.
                throw;
            }
            finally
            {
                fileStream.Close();
                br.Close();
            }
        }
        /// <summary>
        /// Issues a GET and copies the reply body to the path in 1024-byte chunks. The response is
        /// obtained before the file is opened, so a failed request leaves an existing file
        /// untouched. Once the file opens, FileMode.Create truncates it.
        /// </summary>
        public static void DownLoadFile(string url, string fileFullPathName)
        {
            try
            {
                // The reply and the file are closed also when the reading fails.
                using (WebResponse response = ((HttpWebRequest)WebRequest.Create(url)).GetResponse())//构建一个 HTTP 请求
                using (FileStream fs = new FileStream(fileFullPathName, FileMode.Create, FileAccess.Write))//构建一个文件输出流
                {
                    Stream responseStream = response.GetResponseStream();
                    byte[] buffer = new byte[1024];
                    int totalSize = 0;

                    int dwReadSize = responseStream.Read(buffer, 0, buffer.Length);
                    while (dwReadSize > 0)
                    {
                        totalSize = totalSize + dwReadSize;
                        fs.Write(buffer, 0, dwReadSize);
                        dwReadSize = responseStream.Read(buffer, 0, buffer.Length);
                    }
                    fs.Close();
                    responseStream.Close();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        #endregion
        #region WebClient
        /// <summary>
        /// Shorter variants built on WebClient, which lays out the multipart upload itself; errors
        /// throw to the caller.
        /// </summary>
        public static void UpLoadFile_WebClient(string url, string fileFullPathName)
        {
            var wc = new WebClient();
            wc.UploadFile(url, "post", fileFullPathName);
        }
        public static void DownLoadFile_WebClient(string url, string fileFullPathName)
        {
            var wc = new WebClient();
            wc.DownloadFile(url, fileFullPathName);
        }
        #endregion

        /// <summary>
        /// True when Windows reports a connection; the flags describing the connection type are not
        /// examined.
        /// </summary>
        private static bool IsNetConnectAvailable()
        {
            int flags = 0;
            return InternetGetConnectedState(ref flags, 0);
        }
    }
}
