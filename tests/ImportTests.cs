/*
 * Imports three clips of both card layouts in one poll and checks the assets and the emptied card.
 */
using System;
using System.IO;
using Xunit;

namespace P2Import2.Tests
{
	public class ImportTests
	{
		[Fact]
		public void ClipsLandInBinAndLeaveCard()
		{
			Card card = new Card(false);
			card.AddClip("0001AB", Card.LongG, "0001AB", "Interview", "AVCLIP/0001AB.MXF", "ICON/0001AB.BMP");
			card.AddClip("0002CD", Card.V31, "0002CD", "Street", "VIDEO/0002CD.MXF", "ICON/0002CD.BMP", "AUDIO/0002CD00.MXF", "AUDIO/0002CD01.MXF");
			// This clip has no UserClipName, so its asset takes the ClipName, Harbour.
			card.AddClip("0003EF", Card.LongG, "Harbour", null, "AVCLIP/0003EF.MXF");

			card.Import.FindNewP2Files();

			Assert.True(File.Exists(Path.Combine(card.Asset("Interview"), "0001AB.MXF")));
			Assert.True(File.Exists(Path.Combine(card.Asset("Street"), "0002CD.XML")));
			Assert.True(File.Exists(Path.Combine(card.Asset("Harbour"), "0003EF.MXF")));
			// Every card file, XML and media alike, must be gone after the import.
			Assert.Empty(Directory.GetFiles(card.Source, "*", SearchOption.AllDirectories));
		}
	}
}
