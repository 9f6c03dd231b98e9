/*
 * Runs the private poll loop on its own thread and checks that it imports a clip added later and
 * ends on stop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace P2Import2.Tests
{
	public class PollAndStopTests
	{
		[Fact]
		public void MonitorImportsNewClipAndEndsOnStop()
		{
			Card card = new Card(false);
			MethodInfo monitorMethod = typeof(P2Import2).GetMethod("P2ImportMonitor", BindingFlags.Instance | BindingFlags.NonPublic);
			Thread monitor = new Thread(() => monitorMethod.Invoke(card.Import, null));
			monitor.Start();

			card.AddClip("0001AB", Card.LongG, "0001AB", "Interview", "AVCLIP/0001AB.MXF");
			DateTime deadline = DateTime.Now.AddSeconds(30);
			// The XML leaving the card marks the import as done; 30 seconds bounds the wait.
			while (File.Exists(card.CardFile("CLIP/0001AB.XML")) && (DateTime.Now < deadline))
			{
				Thread.Sleep(100);
			}
			card.Import.StopImportMonitor();

			Assert.True(File.Exists(Path.Combine(card.Asset("Interview"), "0001AB.MXF")));
			// The loop must return within 10 seconds of the stop.
			Assert.True(monitor.Join(10000));
		}
	}
}
