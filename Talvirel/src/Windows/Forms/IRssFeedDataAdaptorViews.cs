namespace Talvirel.Windows.Forms
{
  using Talvirel.Xml;

  public delegate void OpmlFavoriteItemClickDelegate(object sender, OpmlFavoriteItemClickedEventArgs e);

  /// <summary>
  /// A view of a favourites list (Favorites or History) that tells which favourite was chosen.
  /// </summary>
  public interface IRssFeedDataAdaptorOpmlView
  {
    void Populate(OpmlDocumentFavorites document);

    event OpmlFavoriteItemClickDelegate FavoriteClick;
  }

  /// <summary>
  /// The view that shows a fetched feed.
  /// </summary>
  public interface IRssFeedDataAdaptorRssView
  {
    void Populate(OpmlOutlineFavorite favorite, IRssChannel channel);
  }

  public interface IRssFeedDataAdaptorAddFavoriteView
  {
    void InitializeView(OpmlDocumentFavorites favorites);
  }

  /// <summary>
  /// What a TreeViewOpmlDocument shows: folders always, feeds under FavoriteFeedsOnly.
  /// </summary>
  public enum ContentType
  {
    FavoriteFeedsOnly,
    FoldersOnly
  }

  /// <summary>
  /// Flat shows the outlines at the top of the tree; Document puts them under one root node, named
  /// after the document's title, that has no outline.
  /// </summary>
  public enum ViewStyle
  {
    Flat,
    Document
  }
}
