/*
 * Client-side calls for an account and licensing web service, plus registry storage and MD5
 * helpers. JtOperate builds GET or POST URLs against a server address that is read from settings
 * on every call, sends them through HttpCilentManager, and splits each reply with
 * JtUtils.AnalysisString into an info part and a data part. Passwords are hashed with Md5Helper
 * before they go into the query string. Most methods report failure as an empty string instead of
 * throwing, and the token-based queries DES-decrypt the data part on success. JtUtils also reads
 * and writes per-form string values under the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JtWebDogNet
{
    public class JtOperate
    {
        //360服务器地址，来自设置的Jt360Server
        private static String m_url { get { return PelviZo.JtNetDogSettingData.GetJt360Server(); } }
        /// <summary>
        /// Returns the data part of the reply when info contains "success". It returns an empty
        /// string when the account or password is missing, when there is no reply, when info has
        /// any other value, or when data is "getToken" or "0 " (with a trailing space).
        /// </summary>
        public static String Login(String strAccount, String strPassword, String strProductCode)
        {
            if (String.IsNullOrEmpty(strAccount) || String.IsNullOrEmpty(strPassword))
            {
                return "";
            }

            // The server receives the lowercase 32-character hex MD5 of the password, not the
            // password itself.
            strPassword = Md5Helper.Encrypt(strPassword, 32).ToLower();

            String strUr = m_url + "/PprdDog/Login?userName=" + strAccount + "&userPassword=" + strPassword + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "GET");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            if (!strInfo.Contains("success"))
            {
                return "";
            }
            else
            {
                String str = strData;
                // Both of these values mean there is no usable result, so callers see them the
                // same way as a failure.
                if(str == "getToken" || str == "0 " )
                {
                    str = "";
                }

                return str;
            }
        }

        /// <summary>
        /// Unlike Login, this returns the info part (the status text), not the data part, and maps
        /// "getToken" to an empty string.
        /// </summary>
        public static String Register(String strAccount, String strPassword, String strYzCode)
        {
            if (String.IsNullOrEmpty(strAccount) || String.IsNullOrEmpty(strPassword))
            {
                return "";
            }
            strPassword = Md5Helper.Encrypt(strPassword, 32).ToLower();

            String strUr = m_url + "/PprdDog/Register?userName=" + strAccount + "&userPassword=" + strPassword + "&yzCode=" + strYzCode;

            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "GET");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            strText = strInfo;
            if (strText == "getToken")
            {
                strText = "";
            }
            return strText;
        }

        /// <summary>
        /// Both arguments must be non-empty. The raw info part of the reply is returned without any
        /// mapping.
        /// </summary>
        public static String VerificationCode(String strTargetNum, String strType)
        {
            if (String.IsNullOrEmpty(strTargetNum) || String.IsNullOrEmpty(strType))
            {
                return "";
            }

            String strUr = m_url + "/PprdDog/VerificationCode?targetNum=" + strTargetNum + "&type=" + strType;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "GET");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            return strInfo;
        }

        /// <summary>
        /// A non-empty code is required as well as the account and password. It returns the info
        /// part and maps "getToken" to an empty string, the same way Register does.
        /// </summary>
        public static String ModifyPassword(String strAccount, String strPassword, String strYzCode)
        {
            if (String.IsNullOrEmpty(strAccount) || String.IsNullOrEmpty(strPassword) || String.IsNullOrEmpty(strYzCode))
            {
                return "";
            }
            strPassword = Md5Helper.Encrypt(strPassword, 32).ToLower();

            String strUr = m_url + "/PprdDog/ModifyPassword?userName=" + strAccount + "&userPassword=" + strPassword + "&yzCode=" + strYzCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "GET");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            strText = strInfo;
            if (strText == "getToken")
            {
                strText = "";
            }
            return strText;
        }

        /// <summary>
        /// Token-based query sent as POST. On success the data part is DES-decrypted unless it is
        /// empty or "0 ".
        /// </summary>
        public static String Modular(String strToken, String strProductCode)
        {
            if (String.IsNullOrEmpty(strToken))
            {
                return "";
            }

            String strUr = m_url + "/PprdDog/Modular?token=" + strToken + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "POST");

            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            if (!strInfo.Contains("success"))
            {
                return "";
            }
            else
            {
                // "0 " and empty data are passed through undecrypted, so callers must treat them
                // as meaning no data.
                if (strData != "0 " && strData.Length > 0)
                {
                    strData = DESEncrypt.Decrypt(strData);
                }
                return strData;
            }
        }

        /// <summary>
        /// Follows the same flow as Modular, but against the ExpireTS endpoint.
        /// </summary>
        public static String Expire(String strToken, String strProductCode)
        {
            if (String.IsNullOrEmpty(strToken))
            {
                return "";
            }
            String strUr = m_url + "/PprdDog/ExpireTS?token=" + strToken + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "POST");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
            if (!strInfo.Contains("success"))
            {
                return "";
            }
            else
            {
                if (strData != "0 " && strData.Length > 0)
                {
                    strData = DESEncrypt.Decrypt(strData);
                }
                return strData;
            }
        }

        /// <summary>
        /// Sends the request and parses the reply but returns nothing, so the caller gets no signal
        /// of success or failure.
        /// </summary>
        public static void Exist(String strToken, String strProductCode)
        {
            if (String.IsNullOrEmpty(strToken))
            {
                return;
            }
            String strUr = m_url + "/PprdDog/Exist?token=" + strToken + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "POST");
            if (String.IsNullOrEmpty(strText))
            {
                return;
            }
            String strInfo;
            String strData;

            JtUtils.AnalysisString(strText, out strInfo, out strData);
        }

        /// <summary>
        /// Follows the same flow as Modular, but against QueryAlive.
        /// </summary>
        public static String Alive(String strToken, String strProductCode)
        {
            if (String.IsNullOrEmpty(strToken))
            {
                return "";
            }

            String strUr = m_url + "/PprdDog/QueryAlive?token=" + strToken + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "POST");
            if (String.IsNullOrEmpty(strText))
            {
                return "";
            }
            String strInfo;
            String strData;
            JtUtils.AnalysisString(strText, out strInfo, out strData);

            if (!strInfo.Contains("success"))
            {
                return "";
            }
            else
            {
                if (strData != "0 " && strData.Length > 0)
                {
                    strData = DESEncrypt.Decrypt(strData);
                }
                return strData;
            }
        }

        /// <summary>
        /// Uses the same QueryAlive endpoint as Alive, but checks info for "jtServerNode" and
        /// returns the data part raw, without decryption. A missing token still returns an empty
        /// string, while no reply or a non-matching info returns "err_param".
        /// </summary>
        public static String GetNodeInfo(String strToken, String strProductCode)
        {
            if (String.IsNullOrEmpty(strToken))
            {
                return "";
            }

            String strUr = m_url + "/PprdDog/QueryAlive?token=" + strToken + "&productCode=" + strProductCode;
            String strText = HttpCilentManager.InvokeWebapi_HttpWebRequest(strUr, "POST");
            if (String.IsNullOrEmpty(strText))
            {
                return "err_param";
            }
            String strInfo;
            String strData;
            JtUtils.AnalysisString(strText, out strInfo, out strData);

            if (!strInfo.Contains("jtServerNode"))
            {
                return "err_param";
            }
            else
            {
                return strData;
            }
        }

        /// <summary>
        /// Always returns an empty string; the outcome of the upload is not reported here.
        /// </summary>
        public static String UpLoadFile(String strFilePath, String strToken, String strProductCode)
        {
            String strUrl = m_url + "/PprdDog/UploadFile?token=" + strToken + "&productCode=" + strProductCode;
            HttpCilentManager.UpLoadFile(strUrl, strFilePath);
            return "";
        }

        public static String DownLoadFile(String strFilePath, String strToken, String strProductCode)
        {
            // Takes the text after the last backslash, e.g. "C:\\dir\\a.txt" gives "a.txt". With
            // no backslash, LastIndexOf returns -1, so the whole path becomes the file name.
            String strFileName = strFilePath.Substring(strFilePath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
            String strUrl = m_url + "/PprdDog/DownFile?token=" + strToken + "&productCode=" + strProductCode + "&fileName=" + strFileName;
            HttpCilentManager.DownLoadFile(strUrl, strFilePath);
            return "";
        }

        /// <summary>
        /// Shows the modal login dialog, seeded with the product code, the previous token and the
        /// node preference, then reads the resulting token back. Returns 0 when no token was
        /// obtained, 1 when the dialog reports the node was used, and 2 otherwise.
        /// </summary>
        public static int LoginByShowDlg(String strProductCode, String strOldToken, Boolean bIsNeed360Node, out String strToken)
        {
            JtLoginDlg dlg = new JtLoginDlg();
            dlg.SetProductCode(strProductCode);
            dlg.SetToken(strOldToken);
            dlg.SetIsNeedUseNode(bIsNeed360Node);
            dlg.ShowDialog();
            Boolean bDly360WebUsed = dlg.GetHasUse360Node();
            strToken = dlg.GetToken();
            // The values are read out before Dispose because the dialog cannot be used after it.
            dlg.Dispose();

            if (strToken.Length <= 0)
            {
                return 0;
            }

            if (bDly360WebUsed)
            {
                return 1;
            }
            return 2;
        }
    }


    public class JtUtils
    {
        /// <summary>
        /// Writes a string value under HKCU\Software, then a fixed product subkey, then "client",
        /// then strFormName, creating each level that is missing. Returns false only if SetValue
        /// throws; errors while opening keys propagate to the caller.
        /// </summary>
        public static Boolean SetData(String strFormName, String strKey, String strValue)
        {
            RegistryKey rkl = Registry.CurrentUser;
            RegistryKey wareKey = rkl.OpenSubKey("Software", true);
            RegistryKey jiaotongyunkeke = wareKey.OpenSubKey("edu.brivalin.jtyun", true);
            if (jiaotongyunkeke == null)
            {
                jiaotongyunkeke = wareKey.CreateSubKey("edu.brivalin.jtyun");
            }
            RegistryKey microsoftkeKey = jiaotongyunkeke.OpenSubKey("client", true);
            if (microsoftkeKey == null)
            {
                microsoftkeKey = jiaotongyunkeke.CreateSubKey("client");
            }
            RegistryKey dotnetsetup = microsoftkeKey.OpenSubKey(strFormName, true);
            if (dotnetsetup == null)
            {
                dotnetsetup = microsoftkeKey.CreateSubKey(strFormName);
            }
            try
            {
                dotnetsetup.SetValue(strKey, strValue);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same path without creating keys and returns false if any level is missing.
        /// If the last key exists but the value does not, strValue's current content is used as the
        /// default, so it stays unchanged and the method still returns true.
        /// </summary>
        public static Boolean GetData(String strFormName, String strKey, ref String strValue)
        {
            RegistryKey rkl = Registry.CurrentUser;
            RegistryKey wareKey = rkl.OpenSubKey("Software", true);
            RegistryKey jiaotongyunkeke = wareKey.OpenSubKey("edu.brivalin.jtyun");
            if (jiaotongyunkeke == null)
            {
                return false;
            }
            RegistryKey microsoftkeKey = jiaotongyunkeke.OpenSubKey("client");
            if (microsoftkeKey == null)
            {
                return false;
            }
            RegistryKey dotnetsetup = microsoftkeKey.OpenSubKey(strFormName);
            if (dotnetsetup == null)
            {
                return false;
            }
            strValue = dotnetsetup.GetValue(strKey,strValue).ToString();
            return true;
        }

        /// <summary>
        /// Removes CRLF, then splits the reply on commas. Elements containing "svrCode" are
        /// skipped; otherwise the last element containing "info=" sets strInfo and the last
        /// containing "data=" sets strData. Example: "svrCode=0,info=success,data=AB1}" yields info
        /// "success" and data "AB1". An output stays empty when its key is absent.
        /// </summary>
        public static void AnalysisString(String strText,out String strInfo,out String strData)
        {
            strText = strText.Replace("\r\n", "");

            String[] ar = strText.Split(new Char[] { ',' });
            strInfo = "";
            strData = "";
            foreach(String e in ar)
            {
                // This check runs first, so an element that holds both svrCode and info= is
                // ignored.
                if (e.Contains("svrCode"))
                {
                    continue;
                }
                else if (e.Contains("info="))
                {
                    strInfo = e;
                }
                else if (e.Contains("data="))
                {
                    strData = e;
                }
            }

            if (strInfo.Length != 0)
            {
                // Replace removes every "info=" in the element, not only a leading one.
                strInfo = strInfo.Replace("info=", "");
            }

            if(strData.Length != 0)
            {
                strData = strData.Replace("data=", "");
                // Drops the final character of the data element, as in the "AB1}" example.
                strData = strData.Remove(strData.Length - 1);
            }
        }
    }

    public class Md5Helper
    {
        /// <summary>
        /// Returns the full 32-character lowercase hex MD5 for code 32, and the middle 16
        /// characters (positions 8 through 23) for code 16. Any other code gives an empty string.
        /// </summary>
        public static string Encrypt(string str,int code)
        {
               string strResult = string.Empty;
               if(code == 16)
               {
                    strResult = Hash(str).Substring(8, 16);
               }
               if (code == 32)
               {
                    strResult = Hash(str);
               }
 
               return strResult;
        }

        public static string Hash(string input)
        {
               System.Security.Cryptography.MD5CryptoServiceProvider md5 = new
                               System.Security.Cryptography.MD5CryptoServiceProvider();
               // The bytes come from the runtime's default encoding, so non-ASCII input can hash
               // differently where that encoding differs.
               byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
               System.Text.StringBuilder sb = new System.Text.StringBuilder();
               for (int i = 0; i < hash.Length; i++)
               {
                     // The "x2" format gives two lowercase hex digits per byte, so the 16 MD5
                     // bytes make 32 characters.
                     sb.Append(hash[i].ToString("x2"));
               }
               return sb.ToString();
        }
    }
}
