/*
 * Models an OPML file as a head title and a tree of outlines, mapped to and from XML through
 * PersistentDocument's Read and Write hooks. The constructor hooks Relay to the head and body, and
 * each outline collection relays its items to its owner, so an edit anywhere in the tree reaches
 * the document's subscribers. Reading walks nested outline elements recursively, building each
 * node through CreateOutline, which a subclass can override. Writing mirrors that walk and leaves
 * out attributes whose value is null.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace Talvirel.Xml
{
	/// <summary>
	/// An OPML document: the head's title and the body's outlines. It relays the changes of its parts
	/// with the part that changed as sender: "Items" from the body or an outline, "Text" from an
	/// outline.
	/// </summary>
	public class OpmlDocument : PersistentDocument
	{
		private OpmlHead _head = new OpmlHead();
		private OpmlBody _body = new OpmlBody();

		public OpmlDocument()
		{
			_head.PropertyChanged += new PropertyChangedEventHandler(Relay);
			_body.PropertyChanged += new PropertyChangedEventHandler(Relay);
		}

		/// <summary>
		/// this() runs first, so the head and body are hooked before Load reads. No proxy is
		/// passed.
		/// </summary>
		public OpmlDocument(Uri uri) : this()
		{
			Load(uri, null);
		}

		public OpmlHead Head
		{
			get { return _head; }
		}

		public OpmlBody Body
		{
			get { return _body; }
		}

		public override string ToString()
		{
			return _head.Title;
		}

		protected virtual OpmlOutline CreateOutline()
		{
			return new OpmlOutline();
		}

		protected override void Read(XmlDocument document)
		{
			XmlNode opml = document.SelectSingleNode("/opml");
			if (opml == null)
				throw new XmlException("The document holds no opml element.");

			// A missing head/title gives a null Title. Write then skips the title element but
			// still writes an empty head.
			_head.Title = Text(opml, "head/title");
			Read(opml.SelectSingleNode("body"), _body.Items);
		}

		private void Read(XmlNode parent, OpmlOutlineCollection items)
		{
			if (parent == null)
				return;

			foreach (XmlElement element in parent.SelectNodes("outline"))
			{
				// An outline's children are read into its own Items before it is added to the
				// parent list. So each level reports one Items change per child added there.
				OpmlOutline outline = CreateOutline();
				outline.Text = Attribute(element, "text");
				outline.Type = Attribute(element, "type");
				outline.XmlUrl = Attribute(element, "xmlUrl");
				Read(element, outline.Items);
				items.Add(outline);
			}
		}

		private static string Attribute(XmlElement element, string name)
		{
			// A missing attribute gives null rather than an empty string. Write then omits it, so
			// a round trip keeps absent attributes absent.
			return element.HasAttribute(name) ? element.GetAttribute(name) : null;
		}

		protected override void Write(XmlWriter writer)
		{
			writer.WriteStartElement("opml");
			// The version written is always 1.0, whatever the source file declared.
			writer.WriteAttributeString("version", "1.0");
			writer.WriteStartElement("head");
			if (_head.Title != null)
				writer.WriteElementString("title", _head.Title);
			writer.WriteEndElement();
			writer.WriteStartElement("body");
			Write(writer, _body.Items);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void Write(XmlWriter writer, OpmlOutlineCollection items)
		{
			foreach (OpmlOutline outline in items)
			{
				writer.WriteStartElement("outline");
				Write(writer, "text", outline.Text);
				Write(writer, "type", outline.Type);
				Write(writer, "xmlUrl", outline.XmlUrl);
				Write(writer, outline.Items);
				writer.WriteEndElement();
			}
		}

		private static void Write(XmlWriter writer, string name, string value)
		{
			if (value != null)
				writer.WriteAttributeString(name, value);
		}
	}

	/// <summary>
	/// ExpandableObjectConverter lets the PropertyGrid open the head and the body as nested
	/// entries.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlHead : ChangeNotifier
	{
		private string _title;

		public string Title
		{
			get { return _title; }
			set { _title = value; OnPropertyChanged("Title"); }
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlBody : ChangeNotifier
	{
		private OpmlOutlineCollection _items;

		public OpmlBody()
		{
			_items = new OpmlOutlineCollection(this);
		}

		public OpmlOutlineCollection Items
		{
			get { return _items; }
		}
	}

	/// <summary>
	/// A folder, when it holds outlines or has no xmlUrl, or a feed.
	/// </summary>
	public class OpmlOutline : ChangeNotifier
	{
		private string _text;
		private string _type;
		private string _xmlUrl;
		private OpmlOutlineCollection _items;

		public OpmlOutline()
		{
			_items = new OpmlOutlineCollection(this);
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; OnPropertyChanged("Text"); }
		}

		public string Type
		{
			get { return _type; }
			set { _type = value; OnPropertyChanged("Type"); }
		}

		public string XmlUrl
		{
			get { return _xmlUrl; }
			set { _xmlUrl = value; OnPropertyChanged("XmlUrl"); }
		}

		public OpmlOutlineCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// The details FavoritesManageDialog shows for the selected item.
		/// </summary>
		public override string ToString()
		{
			// Null fields print as empty text. For example, text News with no xmlUrl or type and
			// two children gives "Name: News", "Url: ", "Type: " and "Items: 2" on four lines.
			return "Name: " + _text + "\nUrl: " + _xmlUrl + "\nType: " + _type + "\nItems: " + _items.Count;
		}
	}

	public class OpmlOutlineCollection : ChangeNotifierCollection<OpmlOutline>
	{
		internal OpmlOutlineCollection(ChangeNotifier owner) : base(owner)
		{
		}
	}
}
