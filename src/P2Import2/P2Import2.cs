/*
 * Watches a configured source folder for clip XML files and imports each clip through the app
 * server's transfer queue, then deletes or renames the source files. The constructor reads
 * settings from the registry, checks the license, creates the logger and media manager, and starts
 * a background thread running P2ImportMonitor. That thread sleeps, calls FindNewP2Files, and
 * repeats until StopImportMonitor sets the shared stop flag. FindNewP2Files checks that each XML
 * and its media file can be opened for writing, reads the asset name from the XML with
 * GetUserAssetName, and hands the clip to ProcessClip. ProcessClip queues the transfer and polls
 * its state; success leads to DeleteDoneFiles, failure to a ".failed" rename.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using GrassValley.Mseries.Security;
using GrassValley.Mseries.AppServer;
using GrassValley.Mseries.AppServerLog;
using GrassValley.Mseries.TransferQueue;
using GrassValley.Mseries.MediaMgr;
using Interop.LicenseServer;

namespace P2Import2
{
	/// <summary>
	/// State of a transfer queue item
	/// </summary>
	public enum TransferState
	{
		PENDING_STATE,
		TRANSFERRING_STATE,
		DONE_STATE,
		ERROR_STATE,
		ABORTED_STATE
	};
	public class P2Import2
	{
		private	string m_sourceBin = String.Empty;
		private string m_P2XmlSourceBin = String.Empty;
		private string m_P2AVCLIPSourceBin = String.Empty;
		private	string m_destBin = String.Empty;
		private	int m_fileDelIntvl;
		private	int m_newFileIntvl;
		/// <summary>
		/// Written by StopImportMonitor and read by both the monitor loop and the transfer wait
		/// loop in ProcessClip.
		/// </summary>
		private	bool m_stopImportMonitorFlag = false;
		private bool m_incrementMovieName = false;

		private bool m_debug = false;
		private UserCredentials2 m_uc;
		IMediaMgr m_iMediaMgr;
		IXfrQueue2 m_iXfrQueue;	
		IAppServerLog m_logger;
		
		/// <summary>
		/// Each check that fails throws, which ends construction before the monitor thread is
		/// started, so the thread only runs once every field has been set.
		/// </summary>
		public P2Import2(IAppServer iAppServer, IXfrQueue iXfrQueue)
		{
			// check server license to see if it is licensed.
			if(!IsLicensed()) // If it is not licensed.
			{
				throw new Exception("Northgate P2 Movie Import is not licensed");
			}

			string regLocation = "HKEY_LOCAL_MACHINE\\Software\\Grass Valley Group\\P2Import";
			//If the "Enable" entry exists and is false, the P2 service is not enabled
			Object o = Registry.GetValue(regLocation, "Enable", null);
			// A missing "Enable" value counts as enabled; only a value present and false stops
			// startup.
			if (o != null)
			{
				if (!Convert.ToBoolean(o))
					throw new Exception("P2Import is not enabled");
			}

			m_sourceBin = (String ) Registry.GetValue(regLocation, "SrcBin", "");
			m_destBin = (String ) Registry.GetValue(regLocation, "DstBin", "");
			m_fileDelIntvl = Convert.ToInt32(Registry.GetValue(regLocation, "DelInterval", 0));
			m_newFileIntvl = Convert.ToInt32(Registry.GetValue(regLocation, "PollInterval", 0));
			m_incrementMovieName = Convert.ToBoolean(Registry.GetValue(regLocation, "IncrementNameIfExists", 0));
			// Missing registry values fall back to "" or 0, so any of these four left unset causes
			// the throw.
			if ((m_sourceBin == "") || (m_destBin == "") || (m_fileDelIntvl == 0) || (m_newFileIntvl == 0))
			{
				LogMessageAndThrowException("Northgate P2 Movie Import failed to start because it has not been configured correctly.");
			}
			m_fileDelIntvl = m_fileDelIntvl * 86400;
			// PollInterval is read in seconds and turned into milliseconds for Thread.Sleep, e.g.
			// 5 becomes 5000.
			m_newFileIntvl = m_newFileIntvl * 1000;

			Object debug = Registry.GetValue(regLocation, "debug", null);
			// Any "debug" value at all, even 0, turns on debug logging, because only its presence
			// is checked.
			if (debug != null)
			{
				m_debug = true;
			}
				
			String user = (String) Registry.GetValue(regLocation, "Username", "");
			String pwd = (String) Registry.GetValue(regLocation, "Pwd", "");
			String domain = (String) Registry.GetValue(regLocation, "Domain", "");
			// Given credentials are used only when user, password and domain are all non-empty;
			// otherwise fixed fallback credentials are used.
			if ((user.Length > 0) && (pwd.Length > 0) && (domain.Length > 0))
			{
				m_uc = new UserCredentials2(user, pwd, domain, true);
			}
			else
			{
				m_uc = new UserCredentials2("movie", "<default-password>", ".", false);
			}
           	m_iXfrQueue = (IXfrQueue2) iXfrQueue;

			m_logger = iAppServer.CreateLog("P2Import");
			if (m_logger == null)
			{
				// At this point m_logger is null, so LogMessage writes this error to the Windows
				// event log instead.
				LogMessage(EntryPtMsgType.enumLMT_Error, "Failed to create log for Northgate P2 Movie Import.");
			}

			m_iMediaMgr = iAppServer.CreateMediaMgr("P2Import");
			if (m_iMediaMgr == null)
			{
				LogMessage(EntryPtMsgType.enumLMT_Error, "Failed to create Media Manager for Northgate P2 Movie Import.");
			}

			try
			{
				// The source folder is created if absent, but the CONTENTS subfolders are not;
				// FindNewP2Files simply waits until CLIP appears.
				if (!Directory.Exists(m_sourceBin))
				{
					Directory.CreateDirectory(m_sourceBin);
				}
			}
			catch (Exception ex)
			{
				String err = String.Format("Unable to open the source directory. Ex: {0}", ex.Message);
				LogMessageAndThrowException(err);
			}

			// Clip XML files are read from CONTENTS/CLIP; long-GOP media is taken from
			// CONTENTS/AVCLIP, other media from CONTENTS/VIDEO.
			m_P2XmlSourceBin = Path.Combine(m_sourceBin, "CONTENTS", "CLIP");
			m_P2AVCLIPSourceBin = Path.Combine(m_sourceBin, "CONTENTS", "AVCLIP");
			LogMessage(EntryPtMsgType.enumLMT_Commentary, String.Format("The source directory for P2 xml files is {0}", m_P2XmlSourceBin));
			try
			{
				Thread importMonitor = new Thread(new ThreadStart(this.P2ImportMonitor));
				// A background thread does not keep the process alive when it shuts down.
				importMonitor.IsBackground = true;
				importMonitor.Start();
			}
			catch (Exception ex)
			{
				String err = String.Format("Failed to start new thread for P2ImportMonitor. Ex: {0}", ex.Message);
				LogMessageAndThrowException(err);
			}
		}

		public void StopImportMonitor()
		{
			if (m_debug)
			{
				LogMessage(EntryPtMsgType.enumLMT_Warning, "StopImportMonitor is called");
			}
			// The monitor ends only after its current sleep and scan pass finish; a transfer being
			// waited on in ProcessClip also stops being polled.
			m_stopImportMonitorFlag = true;		
		}

		/// <summary>
		/// if K2-P2ImportService licensed return true
		/// </summary>
		/// <returns></returns>
		private	bool IsLicensed()
		{
			ILicenseHandler clsLicenseHandler = new LicenseHandlerClass();
			// Only a positive result from LcFindLicense counts as licensed.
			bool isLicensFound = (clsLicenseHandler.LcFindLicense("K2-P2ImportService", 0)>0);
			return isLicensFound;
		}

		/// <summary>
		/// Without a logger, Error maps to an event-log error, Alert to a warning, and every other
		/// type, Warning included, to an information entry.
		/// </summary>
		private void LogMessage(EntryPtMsgType msgType, String errMsg)
		{
			if (m_logger != null)
			{
				m_logger.LogMsg(msgType, 0, errMsg);
			}
			else
			{
				if (msgType == EntryPtMsgType.enumLMT_Error)
				{
					EventLog.WriteEntry("P2Import", errMsg, EventLogEntryType.Error);
				}
				else if (msgType == EntryPtMsgType.enumLMT_Alert)
				{
					EventLog.WriteEntry("P2Import", errMsg, EventLogEntryType.Warning);
				}
				else
				{
					EventLog.WriteEntry("P2Import", errMsg);
				}
			}
		}

		/// <summary>
		/// Errors from a scan pass are logged and the loop goes on; only an exception outside that
		/// inner try ends the thread for good.
		/// </summary>
		private	void P2ImportMonitor()
		{
			try
			{
				while (!m_stopImportMonitorFlag)
				{
					// The first scan happens one poll interval after the thread starts, not at
					// once.
					Thread.Sleep(m_newFileIntvl);
					try
					{
						FindNewP2Files();
					}
					catch (Exception ex)
					{
						String err = String.Format("FindNewP2Files throws exception. Ex: {0}", ex.Message);
						LogMessage(EntryPtMsgType.enumLMT_Commentary, err);
					}
				}
			}
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("P2ImportMonitor has stopped unexpectedly. No more files will be imported. Ex: {0}", ex.Message));
			}
		}

		/// <summary>
		/// Clips are handled one at a time, since ProcessClip blocks until its transfer finishes or
		/// fails.
		/// </summary>
		public void FindNewP2Files()
		{
			if (!Directory.Exists(m_P2XmlSourceBin))
			{
				return;
			}

			String[] fileList = Directory.GetFiles(m_P2XmlSourceBin);
			foreach (String fileName in fileList)
			{
				FileInfo fi = new FileInfo(fileName);
				// Files already renamed to ".xml.failed" have a different extension, so they are
				// never picked up again.
				if (string.Compare(fi.Extension, ".xml", true) != 0)
				{
					continue;
				}

				try
                {
                    // Opening for write access, without changing the file, fails while another
                    // process still holds the file, so the clip is skipped until a later pass.
                    File.Open(fileName, FileMode.Open, FileAccess.Write).Close();
                }
                catch (Exception)
                {
					LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("The clip xml file {0} is not available. Will wait and try again later.", fileName));
                    continue;
                }

				// Strips the four-character extension, e.g. "0001AB.XML" gives "0001AB".
				String P2ClipName = fi.Name.Substring(0, fi.Name.Length-4);
				bool isLongGOP = true;
				// An XML that is not valid is renamed and GetUserAssetName throws; as this call is
				// outside any try here, that ends the whole scan pass.
				String userAssetName = GetUserAssetName(fileName, P2ClipName, out isLongGOP);

				String mediaFile;
				if (isLongGOP)
				{
					mediaFile = Path.Combine(m_P2AVCLIPSourceBin, String.Format("{0}.MXF", P2ClipName));
				}
				else
				{
					mediaFile = Path.Combine(m_sourceBin, "CONTENTS", "VIDEO", String.Format("{0}.MXF", P2ClipName));
				}

                try
                {
                    File.Open(mediaFile, FileMode.Open, FileAccess.Write).Close();
                }
                catch (Exception)
                {
					LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("The media file {0} is not ready yet. Will wait and try again later.", mediaFile));
                    // break rather than continue, so every later clip in this pass also waits for
                    // the next poll.
                    break;
                }

				try
				{
				ProcessClip(P2ClipName, fileName, userAssetName, isLongGOP);
				}
				catch (Exception ex)
				{
					LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("Failed to import clip '{0}'.", ex.Message));
				}
			}
		}

		/// <summary>
		/// Any exception, or a transfer that ends in error or abort, renames the XML to ".failed";
		/// success deletes the clip's files.
		/// </summary>
		private void ProcessClip(String P2ClipName, String xmlFileName, String userAssetName, bool isLongGOP)
		{
			String uri = "";
			String destUri = "";
			String uriHost = "localhost";
			try
			{
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("Processing XML File {0}.", xmlFileName));

				// Long-GOP clips are imported from their MXF file, others from the clip XML, using
				// different source schemes on the URI.
				if (isLongGOP)
				{
					String mxfPath = Path.Combine(m_P2AVCLIPSourceBin, String.Format("{0}.MXF", P2ClipName));
					uri = String.Format("{0}/mxfFile/{1}", uriHost, mxfPath);
				}
				else
				{
					uri = String.Format("{0}/P2File/{1}", uriHost, xmlFileName);
				}

				// The destination bin is given with forward slashes, e.g. "Bins\\News" becomes
				// "Bins/News".
				String	xfrDestBin = m_destBin.Replace('\\', '/');
				destUri = String.Format("{0}/explodedFile/{1}/{2}", uriHost, xfrDestBin, userAssetName);
				
				// This media-manager form of the destination path is used only for existence
				// checks, not for the transfer itself.
				String assetUri = "edl/cmf//" + "local/" + xfrDestBin + "/" + userAssetName;
				if (m_incrementMovieName)
				{
					if (m_iMediaMgr.AssetExists(assetUri))
					{
						String newAssetName = String.Empty;
						// GenerateUniqueName returns just the new asset name, which replaces the
						// last part of the destination URI.
						GenerateUniqueName(assetUri, out newAssetName);
						destUri = String.Format("{0}/explodedFile/{1}/{2}", uriHost, xfrDestBin, newAssetName);
						LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("P2Import: Clip {0}/{1} already exists. Rename to: {2}/{3}.", xfrDestBin, userAssetName, xfrDestBin, newAssetName));
                    }
                }
                object xfrState = TransferState.PENDING_STATE;
				int item;

				try
				{
					// The item number returned here identifies the transfer in every later state
					// query.
					m_iXfrQueue.AddXfrItemEx2(uri, destUri, "Import File", m_uc.Name, m_uc.ClearPassword, m_uc.ClearDomain, out item);
				}
				catch (Exception ex)
				{
					LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("Failed to queue import file request: {0} to {1}. Ex: {2}", uri, destUri, ex.Message));
					RenameToFailed(xmlFileName, xmlFileName + ".failed");
					return;
				}

				String eventMsg = String.Format("Import request from {0} to {1} is queued", uri, destUri);
				LogMessage(EntryPtMsgType.enumLMT_Warning, eventMsg);
				
				bool done = false;
				int	 getStateExCount = 0;
				bool transferringMessagePrinted = false;
				while (!done && !m_stopImportMonitorFlag)
				{
					// The state is polled every five seconds until a final state is seen or the
					// monitor is stopped.
					Thread.Sleep(5000);
					try
					{
						m_iXfrQueue.GetXfrItemProperty(item, "state", out xfrState);
					}
					catch (Exception)
					{
						// Ten failed state queries in a row, about fifty seconds, end the wait; a
						// successful query resets the count to 0.
						getStateExCount++;
						if (getStateExCount == 10)
						{
							LogMessage(EntryPtMsgType.enumLMT_Error, "QueueImportRequest() failure. Can't get transfer status. Tried 10 times and giving up.");
							RenameToFailed(xmlFileName, xmlFileName + ".failed");
							return;
						}
						continue;
					}

					getStateExCount = 0;
					switch ((TransferState)xfrState)
					{
						case TransferState.PENDING_STATE:
							LogMessage(EntryPtMsgType.enumLMT_Commentary, "QueueImportRequest(): xfr is pending.");
							break;
						case TransferState.TRANSFERRING_STATE:
							if (!transferringMessagePrinted)
							{
								LogMessage(EntryPtMsgType.enumLMT_Commentary, "QueueImportRequest(): xfr is transferring.");
								transferringMessagePrinted = true;
							}						
							break;
						case TransferState.DONE_STATE:
							LogMessage(EntryPtMsgType.enumLMT_Commentary, "QueueImportRequest(): xfr is done.");

							DeleteDoneFiles(P2ClipName, isLongGOP);
							// Be careful: If we rename the source file, the app server will consider tranfer fails, and it will try "copy file" method.
							// This will overwite the files we just copied and creates zero-lenghth file
							done = true;
							break;
						case TransferState.ERROR_STATE:
							object xfrErrorCode = 0;
							try
							{
								m_iXfrQueue.GetXfrItemProperty(item, "errorcode", out xfrErrorCode);
								LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("QueueImportRequest(): xfr failed with error code {0}.", ((int) xfrErrorCode).ToString()));
							}
							catch (Exception ex)
							{
								LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("QueueImportRequest(): xfr failed. And getting error code failed with exception. Ex: {0}.", ex.Message));
							}
							
							done = true;
							break;
						case TransferState.ABORTED_STATE:
							LogMessage(EntryPtMsgType.enumLMT_Commentary, "QueueImportRequest(): xfr is aborted.");
							done = true;
							break;
					}
				}

				// If the wait ended because of the stop flag, the state is still pending or
				// transferring and the XML is left as it is.
				if (((TransferState)xfrState == TransferState.ERROR_STATE) || ((TransferState)xfrState == TransferState.ABORTED_STATE))
				{
					LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("Transfer from {0} to {1} failed.", uri, destUri)); 					
					RenameToFailed(xmlFileName, xmlFileName + ".failed");
				}
            }
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("Transfer from {0} to {1} failed. Ex: {2}", uri, destUri, ex.Message));
				RenameToFailed(xmlFileName, xmlFileName + ".failed");
			}
		}

		/// <summary>
		/// The asset name comes from ClipMetadata/UserClipName, else from ClipName, else
		/// defaultName; isLongGOP is true only when the long-GOP namespace matched.
		/// </summary>
		private String GetUserAssetName(String fileName, String defaultName, out bool isLongGOP)
		{
			XmlDocument doc = new XmlDocument();
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

			nsmgr.AddNamespace("ns", "urn:schemas-Professional-Plug-in:P2:ClipMetadata:LongG:v1.0");
			
			StreamReader reader = new StreamReader(fileName);
			try
			{
				doc.LoadXml(reader.ReadToEnd());
			}
			catch (XmlException)
			{
				// An XML that cannot be parsed leaves the document empty: below it is renamed as no valid P2 XML.
			}
			reader.Close();

			isLongGOP = true;
			// The long-GOP schema is tried first; each later try rebinds the ns prefix to an older
			// schema version, then to no namespace.
			XmlNode root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
			if (root == null)
			{
				isLongGOP = false;
				nsmgr.AddNamespace("ns", "urn:schemas-Professional-Plug-in:P2:ClipMetadata:v3.1");
				root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
				if (root == null)
				{
					nsmgr.AddNamespace("ns", "urn:schemas-Professional-Plug-in:P2:ClipMetadata:v3.0");
					root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
				}
				if (root == null)
				{
					nsmgr.AddNamespace("ns", "urn:schemas-Professional-Plug-in:P2:ClipMetadata:v2.0");
					root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
				}
				if (root == null)
				{
					nsmgr.AddNamespace("ns", "urn:schemas-Professional-Plug-in:P2:ClipMetadata:v1.0");
					root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
				}
				if (root == null)
				{
					nsmgr.AddNamespace("ns", "");
					root = doc.SelectSingleNode("//ns:P2Main/ns:ClipContent", nsmgr);
				}
				if (root == null)
				{
					// The file is renamed before the throw so that it is not read again on the
					// next scan.
					RenameToFailed(fileName, fileName + ".failed");
					String errmsg = String.Format("XML File {0} is not a valid P2 XML. Rename it to {0}.failed", fileName);
					LogMessage(EntryPtMsgType.enumLMT_Error, errmsg);
					throw new Exception(errmsg);
				}
			}

			String userAssetName = String.Empty;
			try
			{
				// If UserClipName is missing, SelectSingleNode returns null and reading InnerText
				// throws, which moves on to ClipName.
				userAssetName = root.SelectSingleNode("./ns:ClipMetadata/ns:UserClipName", nsmgr).InnerText;							
			}
			catch (Exception)
			{
				try
				{
				userAssetName = root.SelectSingleNode("./ns:ClipName", nsmgr).InnerText;
				}
				catch
				{
					return defaultName;
				}			
			}
			return (userAssetName);
		}

		/// <summary>
		/// Always throws after logging, as a fatal entry or an event-log error when there is no
		/// logger.
		/// </summary>
		private void LogMessageAndThrowException(String errMsg)
		{
			if (m_logger != null)
			{
				m_logger.LogMsg(EntryPtMsgType.enumLMT_Fatal, 0, errMsg);
			}
			else
			{
				EventLog.WriteEntry("P2Import", errMsg, EventLogEntryType.Error);
			}

			throw new Exception(errMsg);
		}

		/// <summary>
		/// Each deletion is tried on its own, so one failure is logged and does not stop the rest;
		/// File.Delete does not throw for a file that is absent, so those are logged as deleted.
		/// </summary>
		private void DeleteDoneFiles(String P2ClipName, bool isLongGOP)
		{
			// delete the xml file
			String xmlFilePath = Path.Combine(m_P2XmlSourceBin, String.Format("{0}.XML", P2ClipName));
			try 
			{
				File.Delete(xmlFilePath);
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("File '{0}' is deleted successfully after the import succeeds.", xmlFilePath));
			}
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("Failed to delete {0} after import succeed. {1}", xmlFilePath, ex.Message));
			}
			
			// delete the video file
			String videoFilePath;
			if (isLongGOP)
			{
				videoFilePath = Path.Combine(m_P2AVCLIPSourceBin, String.Format("{0}.MXF", P2ClipName));
			}
			else
			{
				videoFilePath = Path.Combine(m_sourceBin, "CONTENTS", "VIDEO", String.Format("{0}.MXF", P2ClipName));
			}
			try 
			{
				File.Delete(videoFilePath);
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("File '{0}' is deleted successfully after the import succeeds.", videoFilePath));
			}
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("Failed to delete {0} after import succeed. {1}", videoFilePath, ex.Message));
			}

			// delete the icon file
			String iconFilePath = Path.Combine(m_sourceBin, "CONTENTS", "ICON", String.Format("{0}.BMP", P2ClipName));
			try 
			{
				File.Delete(iconFilePath);
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("File '{0}' is deleted successfully after the import succeeds.", iconFilePath));
			}
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("Failed to delete {0} after import succeed. {1}", iconFilePath, ex.Message));
			}
			
			// delete the audio file
			if (!isLongGOP)
			{
				// Audio files are numbered with two digits from 00 up to 31, e.g. "0001AB00.MXF",
				// and the first missing number ends the loop.
				for (int i = 0; i < 32; i++)
				{
					String audioFilePath = Path.Combine(m_sourceBin, "CONTENTS", "AUDIO", String.Format("{0}{1:D2}.MXF", P2ClipName, i));
                    if (!File.Exists(audioFilePath))
                    {
                        break;
                    }
					try 
					{
						File.Delete(audioFilePath);
						LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("File '{0}' is deleted successfully after the import succeeds.", audioFilePath));
					}
					catch (Exception ex)
					{
						LogMessage(EntryPtMsgType.enumLMT_Warning, String.Format("Failed to delete {0} after import succeed. {1}", audioFilePath, ex.Message));
					}
				}
			}
		}

		/// <summary>
		/// A failed move, e.g. because the ".failed" name already exists, is only logged, so
		/// callers go on as if renamed.
		/// </summary>
		private void RenameToFailed(String oldpath, String newpath)
		{
			try 
			{
				File.Move(oldpath, newpath);
			}
			catch (Exception ex)
			{
				LogMessage(EntryPtMsgType.enumLMT_Error, String.Format("Failed to rename {0} to {1} after the import failed. {2}", oldpath, newpath, ex.Message));
			}
		}

		/// <summary>
		/// Returns how many names were checked; newName stays empty if all 1000 candidates exist.
		/// </summary>
		private int GenerateUniqueName(string uri, out string newName)
		{
			// trim the trailing space
			uri = uri.TrimEnd(" ".ToCharArray());

			// handle special case, asset name ends with 'XXXXX-XXXXXX'
			string tokenStr = "" ;
			long lTokenValue = 0;
			// A number after the last dash, e.g. "Clip-000123", is continued: the first try is
			// "Clip-124".
			int pos = uri.LastIndexOf('-');
			if (pos > 0)
			{
				if (Int64.TryParse(uri.Substring(pos+1, uri.Length-pos-1), out lTokenValue))
					tokenStr = uri.Substring(0, pos+1);
			}

			// handle the general case, asset name ends with '_XX'
			if (tokenStr.Length == 0)
			{
				// Otherwise a number after the last underscore is used, e.g. "Clip_07" gives
				// "Clip_8" first.
				pos = uri.LastIndexOf('_');
				if (pos > 0)
				{
					if (Int64.TryParse(uri.Substring(pos+1, uri.Length-pos-1), out lTokenValue))
						tokenStr = uri.Substring(0, pos+1);
				}
			}
			if (tokenStr.Length == 0)
			{
				// With no numeric suffix a counter is added, so "Clip" gives "Clip_1" first.
				tokenStr = uri + "_";
				lTokenValue = 0;
			}
			newName = "";
			int MAX_ASSET_ENUM_COUNT = 1000;
			int nCheckCount = 0;
			for (int i = 1; i <= MAX_ASSET_ENUM_COUNT; i++)
			{	// generate the new name, if exist go to next generation
				nCheckCount++;
				string testUri = String.Format("{0}{1}", tokenStr, (lTokenValue+i));
				if (!m_iMediaMgr.AssetExists(testUri))
				{
					int posAssetName = testUri.LastIndexOf('/');
					newName = testUri.Substring(posAssetName+1, testUri.Length-posAssetName-1);
					break;
				}
			}
			return (nCheckCount);
		}
	}
}
