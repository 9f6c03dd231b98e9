// Stand-in for the K2 app server's transfer queue: it copies each file into the storage folder at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace GrassValley.Mseries.TransferQueue
{
	public interface IXfrQueue
	{
	}

	public interface IXfrQueue2 : IXfrQueue
	{
		void AddXfrItemEx2(String srcUri, String dstUri, String desc, String user, String pwd, String domain, out int item);
		void GetXfrItemProperty(int item, String name, out object value);
	}

	/// <summary>
	/// Copies the file of <host>/<kind>/<path> into <storage>/<bin>/<name>/ for <host>/explodedFile/<bin>/<name>.
	/// </summary>
	public class XfrQueueClass : IXfrQueue2
	{
		private String m_storage;
		private List<Dictionary<String, object>> m_items = new List<Dictionary<String, object>>();

		public XfrQueueClass(String storage)
		{
			m_storage = storage;
		}

		public void AddXfrItemEx2(String srcUri, String dstUri, String desc, String user, String pwd, String domain, out int item)
		{
			// states as numbered by the plug-in: 2 done, 3 error
			int state = 2;
			int errorCode = 0;
			try
			{
				String srcPath = srcUri.Split(new char[] { '/' }, 3)[2];
				String dstFolder = Path.Combine(m_storage, dstUri.Split(new char[] { '/' }, 3)[2]);
				Directory.CreateDirectory(dstFolder);
				File.Copy(srcPath, Path.Combine(dstFolder, Path.GetFileName(srcPath)), true);
			}
			catch (Exception ex)
			{
				state = 3;
				errorCode = ex.HResult;
			}
			lock (m_items)
			{
				item = m_items.Count;
				Dictionary<String, object> properties = new Dictionary<String, object>();
				properties["state"] = state;
				properties["errorcode"] = errorCode;
				m_items.Add(properties);
			}
		}

		public void GetXfrItemProperty(int item, String name, out object value)
		{
			lock (m_items)
			{
				value = m_items[item][name];
			}
		}
	}
}
