/*
 * The real constructor meets the stub licence server, which finds no licence, so it must throw the
 * not-licensed message.
 */
using System;
using System.IO;
using GrassValley.Mseries.AppServer;
using GrassValley.Mseries.TransferQueue;
using Xunit;

namespace P2Import2.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartWithoutLicenceThrows()
		{
			String storage = Path.GetTempPath();
			Exception ex = Assert.Throws<Exception>(() => new P2Import2(new AppServerClass(storage), new XfrQueueClass(storage)));
			Assert.Equal("Northgate P2 Movie Import is not licensed", ex.Message);
		}
	}
}
