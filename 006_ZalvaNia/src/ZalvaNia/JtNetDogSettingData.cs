/*
 * Keeps one shared settings object holding a login mode, two message texts and a serial string,
 * and stores it as a UTF-8 XML file in the folder above the startup folder. GetInstance first
 * tries Load, which replaces the shared object with the deserialized file. It builds a default
 * instance under the lock only if nothing was loaded. Save writes the shared object back, creating
 * defaults and the folder when they are missing, but only when
 * StringLookup.StringTable.CheckFlag(16) is true. Load and Save both discard every exception, so a
 * missing, unreadable or malformed file leaves the defaults in place.
 */
using Microsoft.Win32;
using NnvlUldn5cAYlQJQsl;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JTDongleCLRInterFace;

namespace ZalvaNia
{
	[Serializable]
	public class JtNetDogSettingData
	{
		private static JtNetDogSettingData obj;

		private static readonly object sync;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ELoginMode _LoginMode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _DayDataPrompt;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ErrorMsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _DogSN;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static JtNetDogSettingData GetInstance()
		{
			if (obj == null)
			{
				Load();
				lock (sync)
				{
					if (obj == null)
					{
						obj = new JtNetDogSettingData();
					}
				}
			}
			return obj;
		}

		public ELoginMode LoginMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _LoginMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_LoginMode = value;
			}
		}

		public string DayDataPrompt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _DayDataPrompt;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_DayDataPrompt = value;
			}
		}

		public string ErrorMsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ErrorMsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ErrorMsg = value;
			}
		}

		public string DogSN
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _DogSN;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_DogSN = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected JtNetDogSettingData()
		{
			// These defaults remain for any public property the XML file leaves out, because
			// XmlSerializer only overwrites properties it finds.
			LoginMode = (ELoginMode)(-1);
			DayDataPrompt = StringLookup.StringTable.GetString(940);
			ErrorMsg = StringLookup.StringTable.GetString(958);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetXmlPath()
		{
			// Takes the parent of the startup folder, so a startup folder ...\App\bin yields
			// ...\App, and appends the file name from the string table there.
			string directoryName = Path.GetDirectoryName(System.Windows.Forms.Application.StartupPath);
			return Path.Combine(directoryName, StringLookup.StringTable.GetString(974));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Load()
		{
			string xmlPath = GetXmlPath();
			try
			{
				using (StreamReader textReader = new StreamReader(xmlPath, Encoding.UTF8))
				{
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					// A file containing a DTD makes the reader throw. The empty catch swallows
					// that, leaving obj unchanged.
					readerSettings.DtdProcessing = DtdProcessing.Prohibit;
					readerSettings.XmlResolver = null;
					using (XmlReader xmlReader = XmlReader.Create(textReader, readerSettings))
					{
						XmlSerializer xmlSerializer = new XmlSerializer(typeof(JtNetDogSettingData));
						obj = xmlSerializer.Deserialize(xmlReader) as JtNetDogSettingData;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Save()
		{
			if (StringLookup.StringTable.CheckFlag(16))
			{
				if (obj == null)
				{
					obj = new JtNetDogSettingData();
				}
				string xmlPath = GetXmlPath();
				try
				{
					string directoryName = Path.GetDirectoryName(xmlPath);
					if (!Directory.Exists(directoryName))
						Directory.CreateDirectory(directoryName);
					// Passing false overwrites any existing file instead of appending to it.
					using (StreamWriter textWriter = new StreamWriter(xmlPath, false, Encoding.UTF8))
					{
						XmlSerializer xmlSerializer = new XmlSerializer(typeof(JtNetDogSettingData));
						xmlSerializer.Serialize(textWriter, obj);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					GC.Collect();
					GC.Collect(1);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static JtNetDogSettingData()
		{
			obj = null;
			sync = new object();
		}
	}
}
