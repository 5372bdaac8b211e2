using System;
using System.Net;
using System.Xml;

namespace Talvirel.Xml
{
	/// <summary>
	/// What the editor windows hand to MdiParent as their document: saving to a local file,
	/// publishing to a web address and turning the document into HTML through a stylesheet.
	/// </summary>
	public interface IPersistentManager
	{
		void Save(string path);

		void Publish(Uri uri, WebProxy proxy, string method, NetworkCredential credential);

		/// <summary>
		/// Writes the document to xmlPath and the stylesheet's output to htmlPath.
		/// </summary>
		void Transform(XmlReader xslt, string xmlPath, string htmlPath);

		void Transform(XmlReader xslt, string htmlPath);
	}
}
