using System;
using System.ComponentModel;
using Talvirel.Xml;

namespace Talvirel.Windows.Forms
{
	/// <summary>
	/// A document window as MdiParent drives it. PropertyChanged tells that Dirty may have changed.
	/// </summary>
	public interface IChildWindow
	{
		event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Loads the document at uri, or makes a new one when uri is null.
		/// </summary>
		void Open(Uri uri);

		/// <summary>
		/// The local path the document is saved to; empty when it has none yet.
		/// </summary>
		string Filename { get; set; }

		void Refresh();

		void Show();

		void Close();

		bool Dirty { get; set; }

		IPersistentManager Object { get; }

		/// <summary>
		/// The name of the embedded stylesheet that turns the document into the HTML preview.
		/// </summary>
		string XsltStyleSheet { get; }
	}

	/// <summary>
	/// The kinds of document window. The first is the one the plain New makes.
	/// </summary>
	public enum WindowKind
	{
		Opml,
		Rss
	}
}
