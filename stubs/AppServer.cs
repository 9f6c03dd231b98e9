// Stand-in for the K2 app server, made over a storage folder.
using System;
using GrassValley.Mseries.AppServerLog;
using GrassValley.Mseries.MediaMgr;

namespace GrassValley.Mseries.AppServer
{
	public interface IAppServer
	{
		IAppServerLog CreateLog(String name);
		IMediaMgr CreateMediaMgr(String name);
	}

	/// <summary>
	/// Gives a console log and the media manager over its storage folder.
	/// </summary>
	public class AppServerClass : IAppServer
	{
		private String m_storage;

		public AppServerClass(String storage)
		{
			m_storage = storage;
		}

		public IAppServerLog CreateLog(String name)
		{
			return new AppServerLogClass();
		}

		public IMediaMgr CreateMediaMgr(String name)
		{
			return new MediaMgrClass(m_storage);
		}
	}
}
