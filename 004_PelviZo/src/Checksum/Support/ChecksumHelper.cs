/*
 * Encodes and decodes text as separator-joined hex numbers, each a character code times eleven,
 * and checks a CRC32 of a file next to the running assembly against an expected value.
 * VerifyAssemblyChecksum uses DecodeHexText to turn resource strings into its messages and its
 * expected checksum, and EncodeHexText writes the matching encoded form. The rest are small
 * wrappers for conversions, file reading and environment lookups.
 */
namespace Checksum.Support {
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Diagnostics;
	using System.Text;
	using System.Text.RegularExpressions;
	using PelviZo;


	internal class ChecksumHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int FirstByteOf(string b)
		{
		  // Empty input throws IndexOutOfRangeException; a character outside ASCII comes back as
		  // 63 ('?') under Encoding.ASCII.
		  return Encoding.ASCII.GetBytes(b)[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char IntToChar(int b)
		{
		  return Convert.ToChar(b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int CharToInt(char b)
		{
		  return Convert.ToInt32(b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool MatchesPattern(string b)
		{
		  return Regex.IsMatch(b, global::StringResources.Strings.Get(21640));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ReadFileText(string b)
        {
            StreamReader s = File.OpenText(b);
            string p = s.ReadToEnd();
            s.Close();
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		  internal static string DecodeHexText(string text)
		  {
			  // Convert.ToChar(string) throws unless the resource string is exactly one character.
			  string[] parts = text.Split(Convert.ToChar(global::StringResources.Strings.Get(21690)));
			  StringBuilder result = new StringBuilder("");
			  for (int index = 0; index <= parts.Length - 1; index++)
			  {
				// Integer division undoes the times-eleven step. For example, "2cb" is 715, and
				// 715 / 11 = 65, which gives 'A'. A value that is not a multiple of 11 is
				// truncated rather than rejected.
				result.Append(IntToChar(int.Parse(parts[index], System.Globalization.NumberStyles.HexNumber) / 11));
			  }
			  return result.ToString();
		  }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string EncodeHexText(string p)
		{
		  StringBuilder result = new StringBuilder("");
		  for (int index = 0; index < p.Length; index++)
		  {
			char current = p[index];
			int code = CharToInt(current) * 11;
			result.Append(Convert.ToString(code, 16));
			// The separator goes only between values, so DecodeHexText gets no empty trailing
			// part, which int.Parse would reject.
			if (index < p.Length - 1)
			{
			  result.Append(global::StringResources.Strings.Get(21690));
			}
		  }
		  return result.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string VerifyAssemblyChecksum(string fileName)
		{
		  string directory = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ChecksumHelper)).Location);
		  string checksum = null;
		  string expected = null;
		  string message = null;
		  Crc32Calculator crc = new Crc32Calculator();
		  int crcValue = 0;
		  string filePath = directory + global::StringResources.Strings.Get(21696);
		  if (!File.Exists(filePath))
		  {
			message = global::StringResources.Strings.Get(22176);
			MessageBox.Show(DecodeHexText(message), global::StringResources.Strings.Get(22146), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			Application.Exit();
			return null;
		  }
		  // The stream is passed by ref to GetCrc32 and closed here afterwards.
		  FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 8192);
		  Stream stream = fileStream;
		  crcValue = crc.GetCrc32(ref stream);
		  fileStream.Close();
		  checksum = String.Format(global::StringResources.Strings.Get(21742), crcValue);
		  Debug.WriteLine(global::StringResources.Strings.Get(21758) + crcValue.ToString());
		  expected = global::StringResources.Strings.Get(21774);
		  // The comparison ignores case, so hex digits in either case still match.
		  if (string.Compare(checksum, DecodeHexText(expected), true) == 0)
		  {
			return checksum;
		  }
		  message = global::StringResources.Strings.Get(21840);
		  MessageBox.Show(DecodeHexText(message), global::StringResources.Strings.Get(22146), MessageBoxButtons.OK);
		  // Application.Exit does not stop this call, so the caller still receives the mismatching
		  // checksum, and null in the missing-file branch above.
		  Application.Exit();
		  return checksum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetStartupPath()
		{
		  return Application.StartupPath;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetEnvironmentVariableValue()
		{
		  return Environment.GetEnvironmentVariable(global::StringResources.Strings.Get(22402));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetSystemDirectory()
		{
		  return Environment.SystemDirectory;
		}
	}
}
