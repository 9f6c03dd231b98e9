using System;
using GrassValley.Mseries.AppServer;
using GrassValley.Mseries.TransferQueue;

namespace P2ImportExample
{
	/// <summary>
	/// Does the host's part: creates P2Import2 over a storage folder and stops its monitor on Enter.
	/// </summary>
	class Program
	{
		static int Main(String[] args)
		{
			try
			{
				// With no argument, args[0] throws, and the catch below reports it with exit code
				// 1.
				P2Import2.P2Import2 import = new P2Import2.P2Import2(new AppServerClass(args[0]), new XfrQueueClass(args[0]));
				Console.WriteLine("The P2 import runs. Press Enter to stop it.");
				Console.ReadLine();
				import.StopImportMonitor();
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}
	}
}
