/*
 * Checks the next free names the import picks when an asset with the clip's name already exists.
 */
using System;
using System.IO;
using Xunit;

namespace P2Import2.Tests
{
	public class UniqueNameTests
	{
		[Fact]
		public void ExistingAssetGetsNextFreeName()
		{
			Card card = new Card(true);
			Directory.CreateDirectory(card.Asset("Interview"));
			Directory.CreateDirectory(card.Asset("Take_4"));
			Directory.CreateDirectory(card.Asset("AB-0012"));
			card.AddClip("0001AB", Card.LongG, "0001AB", "Interview", "AVCLIP/0001AB.MXF");
			card.AddClip("0002CD", Card.LongG, "0002CD", "Take_4", "AVCLIP/0002CD.MXF");
			card.AddClip("0003EF", Card.LongG, "0003EF", "AB-0012", "AVCLIP/0003EF.MXF");

			card.Import.FindNewP2Files();

			// A name without a number gets _1, and a trailing number is raised by one and loses
			// its zeros: AB-0012 becomes AB-13.
			Assert.True(File.Exists(Path.Combine(card.Asset("Interview_1"), "0001AB.MXF")));
			Assert.True(File.Exists(Path.Combine(card.Asset("Take_5"), "0002CD.MXF")));
			Assert.True(File.Exists(Path.Combine(card.Asset("AB-13"), "0003EF.MXF")));
		}
	}
}
