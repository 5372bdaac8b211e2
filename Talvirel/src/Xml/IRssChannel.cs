using System;

namespace Talvirel.Xml
{
	/// <summary>
	/// A feed as RssFeedManager hands it to a view; the view transforms it as an IPersistentManager.
	/// </summary>
	public interface IRssChannel
	{
	}

	public interface IRssItem
	{
		string Title { get; }

		string Description { get; }

		DateTime PubDate { get; }

		string Category { get; }
	}
}
