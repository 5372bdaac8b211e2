/*
 * Connects a favorites OPML document, an RssFeedManager and the views assigned to its properties.
 * EndInit runs after the designer has set the properties. It loads favorites.opml from the
 * application's startup folder, builds the manager over it, fills the Favorites and History views
 * and subscribes to their FavoriteClick events. A click in either view, or a favorite confirmed in
 * the add dialog, goes to DisplayFeed. DisplayFeed fetches the channel through the manager and
 * hands it to Browser, reporting progress through EnvironmentWindow. Dispose writes the favorites
 * back to the same file.
 */
namespace Talvirel.Windows.Forms
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.ComponentModel;

  using Talvirel.Xml;

  /// <summary>
  ///		Summary description for RssFeedDataAdaptor.
  /// </summary>
  [ToolboxBitmapAttribute(typeof(System.Data.OleDb.OleDbDataAdapter))]
  public class RssFeedDataAdaptor : System.ComponentModel.Component, ISupportInitialize
  {
    /// <summary>
    /// Created in EndInit over the loaded favorites; it stays null in design mode or before EndInit
    /// has run.
    /// </summary>
    private RssFeedManager               _manager;

    /// <summary>
    /// Loaded in EndInit and saved in Dispose; while it is null, Dispose saves nothing and the
    /// dialogs get no document.
    /// </summary>
    private OpmlDocumentFavorites        _favorites; 

    /// <summary>
    /// StartupPath is absolute, so this path is too, which EndInit needs when it turns the path
    /// into a Uri.
    /// </summary>
    private string                       _favoritePath  = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "favorites.opml");

    /// <summary>
    /// Must be assigned before EndInit, which fills and subscribes only the views that are set at
    /// that point.
    /// </summary>
    private IRssFeedDataAdaptorOpmlView  _favoritesControl;

    private IRssFeedDataAdaptorOpmlView  _historyControl;

    private IRssFeedDataAdaptorRssView   _browserControl;

    private IEnvironmentWindow           _environmentWindow;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Adding itself to the container means disposing the container disposes this component, and
    /// that is when the favorites are saved.
    /// </summary>
    public RssFeedDataAdaptor(System.ComponentModel.IContainer container)
    {
      container.Add(this);
      InitializeComponent();
    }

    public RssFeedDataAdaptor()
    {
      InitializeComponent();
    }

    public void ShowOrganizeFavoriteDialog()
    {
      using (FavoritesManageDialog dialog = new FavoritesManageDialog(_favorites))
        dialog.ShowDialog();
    }

    public void ShowNewFavoriteDialog()
    {
      using (FavoritesAddFavoriteDialog dialog   = new FavoritesAddFavoriteDialog())
      {
        dialog.InitializeView(_favorites);

        // Only a confirmed dialog shows a feed; Cancel leaves the browser as it was.
        if (dialog.ShowDialog() != DialogResult.OK) return;

        DisplayFeed(dialog.Favorite);
      }
    }

    public void ShowEditFavoriteDialog(OpmlOutlineFavorite favorite)
    {
      using (FavoritesAddFavoriteDialog dialog   = new FavoritesAddFavoriteDialog())
      {
        dialog.InitializeView(_favorites);
        dialog.Favorite = favorite;
      
        // The dialog result is not checked, and nothing follows once it closes.
        dialog.ShowDialog();
      }
    }

    #region Properties

    [Category("Data")]
    [Description("")]
    public IEnvironmentWindow EnvironmentWindow
    {
      get
      {
        return _environmentWindow;
      }

      set
      {
        _environmentWindow = value;
      }
    }

    [Browsable(false)]
    public RssFeedManager Manager
    {
      get
      {
        return _manager;
      }
    }

    [Category("Data")]
    [Description("")]
    public IRssFeedDataAdaptorRssView Browser
    {
      get
      {
        return _browserControl;
      }

      set
      {
        _browserControl = value;
      }
    }

    [Category("Data")]
    [Description("")]
    public IRssFeedDataAdaptorOpmlView Favorites
    {
      get
      {
        return _favoritesControl;
      }

      set
      {
        _favoritesControl = value;
      }
    }

    [Category("Data")]
    [Description("")]
    public IRssFeedDataAdaptorOpmlView History
    {
      get
      {
        return _historyControl;
      }

      set
      {
        _historyControl = value;
      }
    }

    #endregion

    #region Data Display Methods

    /// <summary>
    /// Progress runs over a range of 0 to 3. Init(0,3) sets the range, value 1 is set before the
    /// fetch, 2 before the browser is filled, and 3 in finally. The bar therefore ends full whether
    /// the fetch succeeds or throws. An exception from GetFeed or Populate is shown as the status
    /// text rather than passed to the caller.
    /// </summary>
    private void DisplayFeed(OpmlOutlineFavorite favorite)
    {
      Cursor.Current		= Cursors.WaitCursor;

      try
      {
        SetProgress(0, 3);
        SetProgress(1, -1);

        SetStatusText("Retrieve " + favorite.XmlUrl);

        IRssChannel feed = _manager.GetFeed(favorite);

        SetProgress(2, -1);
        _browserControl.Populate(favorite, feed);

        SetStatusText("complete...");
      }
      catch (Exception exc)
      {
        SetStatusText(exc.Message);
      }
      finally
      {
        SetProgress(3, -1);
        Cursor.Current = Cursors.Default;
      }
    }
#endregion

    private void SetStatusText(string text)
    {
      // A missing status bar is tolerated, but EnvironmentWindow itself must be set.
      if (EnvironmentWindow.Status == null) return;

      EnvironmentWindow.Status.SetStatusText(text);
    }

    /// <summary>
    /// A max of -1 marks a value update rather than a new range. SetProgress(0, 3) calls Init(0,
    /// 3), while SetProgress(2, -1) sets Value to 2.
    /// </summary>
    private void SetProgress(int min, int max)
    {
      if (EnvironmentWindow.Progress == null) return;

      if (max != -1)
        EnvironmentWindow.Progress.Init(min, max);
      else
        EnvironmentWindow.Progress.Value = min;
    }

    /// <summary>
    /// Adapts the view delegate's signature to the overload below, which a subclass can override to
    /// change what a click does.
    /// </summary>
    private void OnFavoriteClick(object sender, OpmlFavoriteItemClickedEventArgs e)
    {
      OnFavoriteClick(e);
    }
    
    protected virtual void OnFavoriteClick(OpmlFavoriteItemClickedEventArgs e)
    {
      DisplayFeed(e.Favorite);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }

        // Writes the favorites back to the path they were loaded from.
        if (_favorites != null)
          _favorites.Save(_favoritePath);
      }
      base.Dispose( disposing );
    }

    #region ISupportInitialize Members
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
      // In the designer no file is read and no view is filled, so _favorites and _manager stay
      // null.
      if (DesignMode) return;

      Uri url = new Uri(_favoritePath);

      _favorites      = new OpmlDocumentFavorites(url);

      _manager        = new RssFeedManager(System.Windows.Forms.Application.StartupPath, _favorites);

      if (_favoritesControl != null)
      { 
        _favoritesControl.Populate(_favorites);
        // Both views send clicks to the same handler, so choosing an entry in either one displays
        // its feed.
        _favoritesControl.FavoriteClick += new OpmlFavoriteItemClickDelegate(OnFavoriteClick);
      }
      
      if (_historyControl != null)
      {
        _historyControl.Populate(_manager.History);
        _historyControl.FavoriteClick += new OpmlFavoriteItemClickDelegate(OnFavoriteClick);
      }
    }
    #endregion
  }

  /// <summary>
  /// Carries the favorite that a view reports as clicked to FavoriteClick subscribers.
  /// </summary>
  public class OpmlFavoriteItemClickedEventArgs : EventArgs
  {
    private OpmlOutlineFavorite _outline;

    public OpmlFavoriteItemClickedEventArgs(OpmlOutlineFavorite outline)
    {
      _outline = outline;
    }

    public OpmlOutlineFavorite Favorite
    {
      get
      {
        return _outline;
      }
    }
  }
}
