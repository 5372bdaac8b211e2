/*
 * Tests the RSS channel model: loading and saving round trips, change notices relayed from items,
 * transforms, and failures on bad input or a failing server. Files come from the shared Feed text
 * written by the FormTest base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Talvirel.Xml;
using Xunit;

namespace Talvirel.Tests
{
	public class RssChannelTests : FormTest
	{
		/// <summary>
		/// Opens the embedded channel stylesheet from the assembly that defines RssChannel.
		/// </summary>
		private static XmlReader Stylesheet()
		{
			return new XmlTextReader(typeof(RssChannel).Assembly.GetManifestResourceStream("Talvirel.Xml.Editors.gotdotnet.xslt"));
		}

		[Fact]
		public void LoadsItemsAndSavesThemSoTheyLoadBackTheSame()
		{
			RssChannel channel = new RssChannel(new Uri(Write("feed.xml", Feed)), null);
			Assert.Equal(3, channel.Items.Count);
			// The third item in Feed has no category, so it must load as null.
			Assert.Null(channel.Items[2].Category);
			// Compared in UTC so the check does not depend on the machine's time zone.
			Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0, DateTimeKind.Utc), channel.Items[1].PubDate.ToUniversalTime());

			string copy = Path.Combine(Folder, "copy.xml");
			channel.Save(copy);
			RssChannel again = new RssChannel(new Uri(copy), null);

			Assert.Equal(channel.Title, again.Title);
			Assert.Equal(channel.Description, again.Description);
			// Only these four item fields are checked for the round trip.
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(channel.Items[i].Title, again.Items[i].Title);
				Assert.Equal(channel.Items[i].Link, again.Items[i].Link);
				Assert.Equal(channel.Items[i].PubDate, again.Items[i].PubDate);
				Assert.Equal(channel.Items[i].Category, again.Items[i].Category);
			}
		}

		[Fact]
		public void EachSetRaisesItsNameWithThePartThatChanged()
		{
			RssChannel channel = new RssChannel();
			List<string> changes = new List<string>();
			channel.PropertyChanged += (sender, e) => changes.Add(sender.GetType().Name + " " + e.PropertyName);
			RssItem item = new RssItem();

			channel.Title = "T";
			channel.Items.Add(item);
			item.Category = "c";
			channel.Items.Remove(item);
			// The item was removed, so this change must not appear in the list.
			item.Title = "not relayed";

			Assert.Equal(new[] { "RssChannel Title", "RssChannel Items", "RssItem Category", "RssChannel Items" }, changes);
		}

		[Fact]
		public void NewEmptyChannelTransformsWithoutError()
		{
			// A channel with no items or fields must still produce both the feed and the HTML.
			new RssChannel().Transform(Stylesheet(), "rssfeed.xml", "rssfeed.html");

			Assert.Contains("<rss version=\"2.0\">", File.ReadAllText("rssfeed.xml"));
			Assert.Contains("<html>", File.ReadAllText("rssfeed.html"));
		}

		[Fact]
		public void LoadFailsOnADocumentThatIsNotRss()
		{
			Assert.Throws<XmlException>(() => new RssChannel(new Uri(Write("list.opml", "<opml/>")), null));
		}

		[Fact]
		public void PublishThrowsWhenTheServerAnswersAFailure()
		{
			// The server answers every request with status 500.
			using (Loopback server = new Loopback(c => c.Response.StatusCode = 500))
			{
				RssChannel channel = new RssChannel();
				channel.Title = "Sent";

				Assert.Throws<WebException>(() => channel.Publish(new Uri(server.Url), null, "POST", new NetworkCredential()));
				// The body was sent before the failure, so the server saw the channel with its
				// title.
				Assert.Contains("<title>Sent</title>", server.Bodies[0]);
			}
		}
	}
}
