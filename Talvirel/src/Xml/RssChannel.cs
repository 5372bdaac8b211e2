/*
 * Maps an RSS channel and its items to objects that raise change notices. Read fills them from the
 * rss/channel element, and Write emits the same shape through PersistentDocument's writer. Item
 * changes reach the channel through the collection, which uses the channel as owner. Dates are
 * parsed with the invariant culture and written in UTC with the "r" pattern.
 */
using System;
using System.Globalization;
using System.Net;
using System.Xml;

namespace Talvirel.Xml
{
	/// <summary>
	/// An RSS 2.0 channel with its items, read from and written as &lt;rss&gt;&lt;channel&gt;.
	/// </summary>
	public class RssChannel : PersistentDocument, IRssChannel
	{
		private string _title;
		private string _link;
		private string _description;
		private ChangeNotifierCollection<RssItem> _items;

		public RssChannel()
		{
			_items = new ChangeNotifierCollection<RssItem>(this);
		}

		public RssChannel(Uri uri, WebProxy proxy) : this()
		{
			Load(uri, proxy);
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; OnPropertyChanged("Title"); }
		}

		public string Link
		{
			get { return _link; }
			set { _link = value; OnPropertyChanged("Link"); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; OnPropertyChanged("Description"); }
		}

		public ChangeNotifierCollection<RssItem> Items
		{
			get { return _items; }
		}

		public override string ToString()
		{
			return Title;
		}

		protected override void Read(XmlDocument document)
		{
			XmlNode channel = document.SelectSingleNode("/rss/channel");
			if (channel == null)
				throw new XmlException("The document holds no rss channel.");

			// The channel fields are set directly, so reading raises no Title, Link or Description
			// change. Each added item still reports an Items change through the collection.
			_title = Text(channel, "title");
			_link = Text(channel, "link");
			_description = Text(channel, "description");

			foreach (XmlNode node in channel.SelectNodes("item"))
			{
				RssItem item = new RssItem();
				item.Title = Text(node, "title");
				item.Link = Text(node, "link");
				item.Description = Text(node, "description");
				item.Category = Text(node, "category");
				// A missing pubDate leaves DateTime.MinValue, which Write treats as no date. An
				// unparsable date throws FormatException and stops the read, with the earlier
				// items already added.
				string pubDate = Text(node, "pubDate");
				if (pubDate != null)
					item.PubDate = DateTime.Parse(pubDate, CultureInfo.InvariantCulture);
				_items.Add(item);
			}
		}

		protected override void Write(XmlWriter writer)
		{
			writer.WriteStartElement("rss");
			writer.WriteAttributeString("version", "2.0");
			writer.WriteStartElement("channel");
			// RSS 2.0 requires these three, so they are written even when empty.
			writer.WriteElementString("title", _title);
			writer.WriteElementString("link", _link);
			writer.WriteElementString("description", _description);

			foreach (RssItem item in _items)
			{
				writer.WriteStartElement("item");
				Write(writer, "title", item.Title);
				Write(writer, "link", item.Link);
				Write(writer, "description", item.Description);
				// A zoned pubDate is parsed into local time and ToUniversalTime converts it back,
				// so one read as 10:30:00 GMT is written as 10:30:00 GMT. An unzoned value is
				// treated as local time.
				if (item.PubDate != DateTime.MinValue)
					Write(writer, "pubDate", item.PubDate.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture));
				Write(writer, "category", item.Category);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Unlike the three channel elements, an item element whose value is null is left out.
		/// </summary>
		private static void Write(XmlWriter writer, string name, string value)
		{
			if (value != null)
				writer.WriteElementString(name, value);
		}
	}

	public class RssItem : ChangeNotifier, IRssItem
	{
		private string _title;
		private string _link;
		private string _description;
		/// <summary>
		/// Stays DateTime.MinValue unless set, and Write skips that value.
		/// </summary>
		private DateTime _pubDate;
		private string _category;

		public string Title
		{
			get { return _title; }
			set { _title = value; OnPropertyChanged("Title"); }
		}

		public string Link
		{
			get { return _link; }
			set { _link = value; OnPropertyChanged("Link"); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; OnPropertyChanged("Description"); }
		}

		public DateTime PubDate
		{
			get { return _pubDate; }
			set { _pubDate = value; OnPropertyChanged("PubDate"); }
		}

		public string Category
		{
			get { return _category; }
			set { _category = value; OnPropertyChanged("Category"); }
		}
	}
}
