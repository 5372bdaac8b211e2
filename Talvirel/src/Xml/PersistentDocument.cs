/*
 * Shared base for the XML documents. Load fetches a URI through WebRequest, parses the response
 * and passes it to the subclass's Read. Save, Publish and Transform all run the subclass's Write
 * through one indented UTF-8 writer with no byte-order mark. Transform serializes into memory
 * first, then applies a compiled XSLT into an HTML file.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace Talvirel.Xml
{
	/// <summary>
	/// What RssChannel and OpmlDocument share: loading from a file or an http(s) address, and
	/// IPersistentManager. Each reads and writes its own format.
	/// </summary>
	public abstract class PersistentDocument : ChangeNotifier, IPersistentManager
	{
		protected abstract void Read(XmlDocument document);

		protected abstract void Write(XmlWriter writer);

		protected void Load(Uri uri, WebProxy proxy)
		{
			WebRequest request = WebRequest.Create(uri);
			if (proxy != null)
				request.Proxy = proxy;

			XmlDocument document = new XmlDocument();
			using (WebResponse response = request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			{
				// The whole response is parsed before Read runs, so a malformed stream throws
				// before any field changes.
				document.Load(stream);
			}
			Read(document);
		}

		protected static string Text(XmlNode parent, string xpath)
		{
			XmlNode node = parent.SelectSingleNode(xpath);
			return node == null ? null : node.InnerText;
		}

		public void Save(string path)
		{
			using (Stream stream = File.Create(path))
			{
				Save(stream);
			}
		}

		/// <summary>
		/// The writer is flushed but not closed, so the stream stays open for the caller, who
		/// disposes it.
		/// </summary>
		private void Save(Stream stream)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			Write(writer);
			writer.WriteEndDocument();
			writer.Flush();
		}

		/// <summary>
		/// Sends the document as the request's body; an answer with an error status throws.
		/// </summary>
		public void Publish(Uri uri, WebProxy proxy, string method, NetworkCredential credential)
		{
			WebRequest request = WebRequest.Create(uri);
			if (proxy != null)
				request.Proxy = proxy;
			request.Method = method;
			request.Credentials = credential;
			request.ContentType = "text/xml";

			using (Stream stream = request.GetRequestStream())
			{
				Save(stream);
			}
			// Disposing the request stream ends the body before GetResponse. The response is only
			// closed; its content is not read.
			request.GetResponse().Close();
		}

		public void Transform(XmlReader xslt, string xmlPath, string htmlPath)
		{
			Save(xmlPath);
			Transform(xslt, htmlPath);
		}

		public void Transform(XmlReader xslt, string htmlPath)
		{
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(xslt);

			MemoryStream xml = new MemoryStream();
			Save(xml);
			// Rewinds the buffer, which Save left at its end, so the reader starts at the first
			// byte.
			xml.Position = 0;

			using (XmlReader reader = XmlReader.Create(xml))
			using (Stream html = File.Create(htmlPath))
			{
				transform.Transform(reader, null, html);
			}
		}
	}
}
