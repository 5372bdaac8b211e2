using System;
using System.IO;

namespace Talvirel.Xml
{
	/// <summary>
	/// Fetches favourite feeds and keeps each one fetched in History, saved as history.opml in the
	/// folder it is given.
	/// </summary>
	public class RssFeedManager
	{
		private string _historyPath;
		private OpmlDocumentFavorites _history;

		public RssFeedManager(string folder, OpmlDocumentFavorites favorites)
		{
			_historyPath = Path.Combine(folder, "history.opml");
			_history = new OpmlDocumentFavorites(new Uri(_historyPath));
		}

		public OpmlDocumentFavorites History
		{
			get { return _history; }
		}

		public IRssChannel GetFeed(OpmlOutlineFavorite favorite)
		{
			RssChannel channel = new RssChannel(new Uri(favorite.XmlUrl), null);

			foreach (OpmlOutline outline in _history.Body.Items)
			{
				if (outline.XmlUrl == favorite.XmlUrl)
					return channel;
			}

			OpmlOutlineFavorite entry = new OpmlOutlineFavorite();
			entry.Text = favorite.Text;
			entry.XmlUrl = favorite.XmlUrl;
			_history.Body.Items.Add(entry);
			_history.Save(_historyPath);
			return channel;
		}
	}
}
