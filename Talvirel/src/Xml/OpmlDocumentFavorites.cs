using System;
using System.IO;

namespace Talvirel.Xml
{
	/// <summary>
	/// A favourite feed: the outline that a favourites view hands on when it is double-clicked.
	/// </summary>
	public class OpmlOutlineFavorite : OpmlOutline
	{
	}

	/// <summary>
	/// A favourites list, whose outlines are OpmlOutlineFavorite. A local file that does not exist
	/// yet gives an empty list.
	/// </summary>
	public class OpmlDocumentFavorites : OpmlDocument
	{
		public OpmlDocumentFavorites(Uri uri)
		{
			if (!uri.IsFile || File.Exists(uri.LocalPath))
				Load(uri, null);
		}

		protected override OpmlOutline CreateOutline()
		{
			return new OpmlOutlineFavorite();
		}
	}
}
