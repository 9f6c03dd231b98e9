using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using GrassValley.Mseries.AppServer;
using GrassValley.Mseries.Security;
using GrassValley.Mseries.TransferQueue;

namespace P2Import2.Tests
{
	/// <summary>
	/// A P2 card in a fresh temporary folder, and P2Import2 over it behind the licence: the fields that its
	/// constructor sets from its settings and from the app server, with the bin "default" of a storage folder.
	/// </summary>
	class Card
	{
		public const String LongG = "urn:schemas-Professional-Plug-in:P2:ClipMetadata:LongG:v1.0";
		public const String V31 = "urn:schemas-Professional-Plug-in:P2:ClipMetadata:v3.1";
		public String Source;
		public String Storage;
		public P2Import2 Import;

		public Card(bool incrementName)
		{
			String root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Source = Path.Combine(root, "CARD");
			Storage = Path.Combine(root, "STORAGE");
			// Tests put files into the bin directly, so it must exist.
			Directory.CreateDirectory(Path.Combine(Storage, "default"));
			AppServerClass appServer = new AppServerClass(Storage);
			// This skips the constructor, so there is no licence check, no registry read and no
			// monitor thread. The names below must match P2Import2's private fields.
			Import = (P2Import2) FormatterServices.GetUninitializedObject(typeof(P2Import2));
			Set("m_sourceBin", Source);
			Set("m_P2XmlSourceBin", Path.Combine(Source, "CONTENTS", "CLIP"));
			Set("m_P2AVCLIPSourceBin", Path.Combine(Source, "CONTENTS", "AVCLIP"));
			Set("m_destBin", "default");
			// Already in milliseconds, since the constructor's multiply is skipped; 100 ms keeps
			// the monitor test quick.
			Set("m_newFileIntvl", 100);
			Set("m_incrementMovieName", incrementName);
			Set("m_uc", new UserCredentials2("movie", "<default-password>", ".", false));
			Set("m_iXfrQueue", new XfrQueueClass(Storage));
			Set("m_logger", appServer.CreateLog("P2Import"));
			Set("m_iMediaMgr", appServer.CreateMediaMgr("P2Import"));
		}

		private void Set(String field, object value)
		{
			typeof(P2Import2).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Import, value);
		}

		/// <summary>
		/// The full path of a card file, given under CONTENTS.
		/// </summary>
		public String CardFile(String path)
		{
			return Path.Combine(Source, "CONTENTS", path);
		}

		/// <summary>
		/// Writes a card file, given under CONTENTS.
		/// </summary>
		public void Write(String path, String text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(CardFile(path)));
			File.WriteAllText(CardFile(path), text);
		}

		/// <summary>
		/// Writes the media files of a clip, then its XML in the namespace ns, with a UserClipName when one is given.
		/// </summary>
		public void AddClip(String clip, String ns, String clipName, String userClipName, params String[] mediaFiles)
		{
			// Media comes first, so a running monitor never sees the XML without its media.
			foreach (String mediaFile in mediaFiles)
			{
				Write(mediaFile, "media");
			}
			String metadata = (userClipName == null) ? "" : String.Format("<ClipMetadata><UserClipName>{0}</UserClipName></ClipMetadata>", userClipName);
			// Puts ClipContent, ClipName and the optional ClipMetadata/UserClipName in the default
			// namespace ns, which is what GetUserAssetName queries.
			Write(Path.Combine("CLIP", clip + ".XML"), String.Format("<P2Main xmlns=\"{0}\"><ClipContent><ClipName>{1}</ClipName>{2}</ClipContent></P2Main>", ns, clipName, metadata));
		}

		/// <summary>
		/// The full path of an asset's folder in the bin.
		/// </summary>
		public String Asset(String name)
		{
			return Path.Combine(Storage, "default", name);
		}
	}
}
