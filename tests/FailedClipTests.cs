/*
 * Checks the three ways a clip can fail: XML that is no clip, a failed transfer and a clip without
 * media.
 */
using System;
using System.IO;
using Xunit;

namespace P2Import2.Tests
{
	public class FailedClipTests
	{
		/// <summary>
		/// One input is well formed but is no P2Main, the other breaks off unclosed; both must make
		/// the poll throw.
		/// </summary>
		[Theory]
		[InlineData("<Other/>")]
		[InlineData("<P2Main><ClipContent>")]
		public void XmlThatIsNoClipIsRenamedToFailed(String xml)
		{
			Card card = new Card(false);
			card.Write("CLIP/0001AB.XML", xml);

			Assert.Throws<Exception>(() => card.Import.FindNewP2Files());

			Assert.True(File.Exists(card.CardFile("CLIP/0001AB.XML.failed")));
			Assert.False(File.Exists(card.CardFile("CLIP/0001AB.XML")));
		}

		[Fact]
		public void TransferErrorLeavesFailedXmlAndMedia()
		{
			Card card = new Card(false);
			// A file on the asset's path makes the stub queue's CreateDirectory fail (state 3),
			// yet the folder-only media manager still sees the name as free.
			File.WriteAllText(card.Asset("Interview"), "a file under the clip's name");
			card.AddClip("0001AB", Card.LongG, "0001AB", "Interview", "AVCLIP/0001AB.MXF");

			card.Import.FindNewP2Files();

			Assert.True(File.Exists(card.CardFile("CLIP/0001AB.XML.failed")));
			Assert.True(File.Exists(card.CardFile("AVCLIP/0001AB.MXF")));
		}

		[Fact]
		public void ClipWithoutMediaWaitsForNextPoll()
		{
			Card card = new Card(false);
			// No media files are written, so the XML stays for a later poll.
			card.AddClip("0001AB", Card.LongG, "0001AB", "Interview");

			card.Import.FindNewP2Files();

			Assert.True(File.Exists(card.CardFile("CLIP/0001AB.XML")));
			Assert.False(Directory.Exists(card.Asset("Interview")));
		}
	}
}
