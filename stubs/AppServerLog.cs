// Stand-in for the K2 app server's log: it writes each message as a line to the console.
using System;

namespace GrassValley.Mseries.AppServerLog
{
	/// <summary>
	/// Type of a log message
	/// </summary>
	public enum EntryPtMsgType
	{
		enumLMT_Fatal,
		enumLMT_Error,
		enumLMT_Alert,
		enumLMT_Warning,
		enumLMT_Commentary
	};

	public interface IAppServerLog
	{
		void LogMsg(EntryPtMsgType msgType, int code, String msg);
	}

	/// <summary>
	/// Writes each message with its type to the console.
	/// </summary>
	public class AppServerLogClass : IAppServerLog
	{
		public void LogMsg(EntryPtMsgType msgType, int code, String msg)
		{
			Console.WriteLine(String.Format("{0}: {1}", msgType, msg));
		}
	}
}
