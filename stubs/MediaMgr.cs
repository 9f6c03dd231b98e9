// Stand-in for the K2 app server's media manager: an asset is a folder <storage>/<bin>/<name>.
using System;
using System.IO;

namespace GrassValley.Mseries.MediaMgr
{
	public interface IMediaMgr
	{
		bool AssetExists(String uri);
	}

	/// <summary>
	/// Finds the asset edl/cmf//local/<bin>/<name> as the folder <storage>/<bin>/<name>.
	/// </summary>
	public class MediaMgrClass : IMediaMgr
	{
		private String m_storage;

		public MediaMgrClass(String storage)
		{
			m_storage = storage;
		}

		public bool AssetExists(String uri)
		{
			return Directory.Exists(Path.Combine(m_storage, uri.Substring("edl/cmf//local/".Length)));
		}
	}
}
