/*
 * Builds a window for reading feeds. A Favorites menu opens the adaptor's add and organize
 * dialogs. A 240-pixel left panel holds the favourites tree above a 160-pixel history tree, the
 * browser fills the rest, and a hidden progress bar sits above the status bar. The adaptor is
 * handed this form and the three views between BeginInit and EndInit. Status and Progress give
 * that adaptor the status bar and progress bar.
 */
using System;
using System.Windows.Forms;
using Talvirel.Windows.Forms;
using Talvirel.Xml;
using Talvirel.Xml.Editors;

namespace FeedReader
{
	/// <summary>
	/// The host's part for the feed-reader library: its status and progress, the Favorites and
	/// History trees and the browser view joined by an RssFeedDataAdaptor, the favourites dialogs,
	/// and a link dropped on the status bar offered as a new favourite.
	/// </summary>
	public class FeedReaderForm : Form, IEnvironmentWindow
	{
		private RssFeedDataAdaptor _adaptor = new RssFeedDataAdaptor();
		private TreeViewOpmlDocument _favorites = new TreeViewOpmlDocument();
		private TreeViewOpmlDocument _history = new TreeViewOpmlDocument();
		private InternetExplorerRss _browser = new InternetExplorerRss();
		private EnvStatusBar _statusBar = new EnvStatusBar();
		private EnvProgressBar _progressBar = new EnvProgressBar();
		private TreeViewDragDropHyperlink _dropTarget;

		public FeedReaderForm()
		{
			Text = "Feed reader";
			ClientSize = new System.Drawing.Size(800, 560);
			Menu = new MainMenu(new MenuItem[] { new MenuItem("&Favorites", new MenuItem[] {
				new MenuItem("&Add favorite...", delegate { _adaptor.ShowNewFavoriteDialog(); }),
				new MenuItem("&Organize favorites...", delegate { _adaptor.ShowOrganizeFavoriteDialog(); }) }) });

			_favorites.Dock = DockStyle.Fill;
			_history.Dock = DockStyle.Bottom;
			_history.Height = 160;
			Panel trees = new Panel();
			trees.Dock = DockStyle.Left;
			trees.Width = 240;
			// Docking is laid out from the last control added back to the first, so the history
			// tree takes the bottom strip and the favourites tree fills what is left.
			trees.Controls.AddRange(new Control[] { _favorites, _history });
			_browser.Dock = DockStyle.Fill;
			_progressBar.Dock = DockStyle.Bottom;
			_progressBar.Height = 16;
			_progressBar.Visible = false;
			_statusBar.Text = "Drop a link here to add it to the favourites.";
			// In reverse order of adding, the status bar docks at the very bottom, the progress
			// bar above it, and the panel at the left, and the browser fills the remainder.
			Controls.AddRange(new Control[] { _browser, trees, _progressBar, _statusBar });

			_adaptor.BeginInit();
			_adaptor.EnvironmentWindow = this;
			_adaptor.Favorites = _favorites;
			_adaptor.History = _history;
			_adaptor.Browser = _browser;
			_adaptor.EndInit();

			// Links are dropped on the status bar, not on the trees, and each one is passed to
			// OnUrlDragDrop.
			_dropTarget = new TreeViewDragDropHyperlink(_statusBar);
			_dropTarget.UrlDragDrop = new TreeViewDragDropHyperlink.UrlDragDropDelegate(OnUrlDragDrop);
		}

		public IStatusTextWindow Status
		{
			get { return _statusBar; }
		}

		public IProgressBarWindow Progress
		{
			get { return _progressBar; }
		}

		private void OnUrlDragDrop(object sender, TreeViewDragDropHyperlink.UrlDragDropEventArgs e)
		{
			// The link's host becomes the favourite's text and its full address the XmlUrl, so the
			// edit dialog opens already filled in.
			OpmlOutlineFavorite favorite = new OpmlOutlineFavorite();
			favorite.Text = e.Uri.Host;
			favorite.XmlUrl = e.Uri.AbsoluteUri;
			_adaptor.ShowEditFavoriteDialog(favorite);
		}

		/// <summary>
		/// The adaptor saves the favourites when it is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_adaptor.Dispose();
			base.Dispose(disposing);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new FeedReaderForm());
		}
	}
}
