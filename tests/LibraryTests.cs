/*
 * Runs the feed reader example end to end. Each test writes a favorites file with a News folder
 * and a Spare folder. News holds one feed on a loopback server and one on a port where nothing
 * listens. Each test also deletes the history file and opens the main form. Private fields are
 * reached by name through the FormTest helpers, and dialogs are driven by WhenShown callbacks set
 * before the call that shows them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FeedReader;
using Talvirel.Windows.Forms;
using Talvirel.Xml;
using Talvirel.Xml.Editors;
using Xunit;

namespace Talvirel.Tests
{
	/// <summary>
	/// The library's features, run through the example that hosts it.
	/// </summary>
	public class LibraryTests : FormTest
	{
		private string _favoritesPath = Path.Combine(Application.StartupPath, "favorites.opml");
		private string _historyPath = Path.Combine(Application.StartupPath, "history.opml");
		/// <summary>
		/// Every request gets the shared Feed answer, whatever path it asks for.
		/// </summary>
		private Loopback _server = new Loopback(c => Loopback.Answer(c, Feed));
		private FeedReaderForm _form;

		public LibraryTests()
		{
			File.Delete(_historyPath);
			File.WriteAllText(_favoritesPath, "<opml><head><title>Favorites</title></head><body><outline text=\"News\">"
				+ "<outline text=\"Loop\" xmlUrl=\"" + _server.Url + "feed.xml\"/><outline text=\"Dead\" xmlUrl=\"http://127.0.0.1:1/none.xml\"/></outline>"
				+ "<outline text=\"Spare\"><outline text=\"Old\" xmlUrl=\"http://127.0.0.1/old.xml\"/></outline></body></opml>");
			_form = new FeedReaderForm();
			_form.Show();
			Pump();
		}

		public override void Dispose()
		{
			// A test may have disposed the form already to force its save, so the form is disposed
			// here only while still alive.
			if (!_form.IsDisposed)
				_form.Dispose();
			_server.Dispose();
			File.Delete(_favoritesPath);
			File.Delete(_historyPath);
			base.Dispose();
		}

		private RssFeedDataAdaptor Adaptor
		{
			get { return Get<RssFeedDataAdaptor>(_form, "_adaptor"); }
		}

		private OpmlDocument Favorites
		{
			get { return Get<OpmlDocument>(Adaptor, "_favorites"); }
		}

		private void DoubleClick(TreeViewOpmlDocument tree, TreeNode node)
		{
			tree.SelectedNode = node;
			// OnDoubleClick is protected, so it is called by name after the node is selected, as a
			// real double click would do.
			Call(tree, "OnDoubleClick", EventArgs.Empty);
		}

		[Fact]
		public void DoubleClickedFavoriteIsFetchedShownAndKeptInHistory()
		{
			TreeViewOpmlDocument favorites = Get<TreeViewOpmlDocument>(_form, "_favorites");
			TreeViewOpmlDocument history = Get<TreeViewOpmlDocument>(_form, "_history");
			EnvStatusBar status = Get<EnvStatusBar>(_form, "_statusBar");
			favorites.Nodes[0].Expand();

			DoubleClick(favorites, favorites.Nodes[0].Nodes[0]);

			Assert.Equal("complete...", status.Text);
			// A finished fetch leaves the progress bar at 3. A new RssFeedManager reading the same
			// folder must find exactly one history entry, which shows the history was saved to
			// disk.
			Assert.Equal(3, Get<EnvProgressBar>(_form, "_progressBar").Value);
			Assert.Contains("Second", File.ReadAllText("rssfeed.html"));
			Assert.Equal("Loop", history.Nodes[0].Text);
			Assert.Single(new RssFeedManager(Application.StartupPath, null).History.Body.Items);

			DoubleClick(favorites, favorites.Nodes[0].Nodes[1]);

			// The unreachable feed leaves the status short of complete and adds nothing to the
			// history.
			Assert.NotEqual("complete...", status.Text);
			Assert.Single(history.Nodes);
		}

		[Fact]
		public void AddFavoriteChecksItsInputAndAddsToAFolderMadeInTheDialog()
		{
			bool okWhileEmpty = true;
			bool stayedOpen = false;
			string error = null;
			WhenShown<FavoritesAddFavoriteDialog>(dialog =>
			{
				Button ok = Get<Button>(dialog, "_pbOK");
				TextBox url = Get<TextBox>(dialog, "_textUrl");
				okWhileEmpty = ok.Enabled;
				Get<TextBox>(dialog, "_textDesc").Text = "Added";
				url.Text = "feed.xml";
				// The relative address is rejected: the dialog stays open and the error provider
				// holds a message for the address box.
				ok.PerformClick();
				stayedOpen = dialog.Visible;
				error = Get<ErrorProvider>(dialog, "_errorProvider").GetError(url);

				url.Text = _server.Url + "feed.xml";
				TreeViewOpmlDocument tree = Get<TreeViewOpmlDocument>(dialog, "_tvOutline");
				// The new folder is made under the selected News node and becomes its third child,
				// after Loop and Dead.
				tree.SelectedNode = tree.Nodes[0];
				WhenShown<FavoritesNewFolderDialog>(folder =>
				{
					Get<TextBox>(folder, "_textDesc").Text = "Made";
					Get<Button>(folder, "_pbOK").PerformClick();
				});
				Get<Button>(dialog, "_btNewFolder").PerformClick();
				ok.PerformClick();
			});
			Adaptor.ShowNewFavoriteDialog();

			Assert.False(okWhileEmpty);
			Assert.True(stayedOpen);
			Assert.NotEmpty(error);
			OpmlOutline made = Favorites.Body.Items[0].Items[2];
			Assert.Equal("Made", made.Text);
			Assert.Equal("Added", made.Items[0].Text);
			Assert.Equal("complete...", Get<EnvStatusBar>(_form, "_statusBar").Text);
		}

		[Fact]
		public void EditFavoriteIsFilledInAndAnOpmlUrlTicksItsBox()
		{
			OpmlOutlineFavorite favorite = new OpmlOutlineFavorite();
			favorite.Text = "List";
			favorite.XmlUrl = "http://127.0.0.1/list.opml";
			string name = null;
			bool ticked = false;
			WhenShown<FavoritesAddFavoriteDialog>(dialog =>
			{
				name = Get<TextBox>(dialog, "_textDesc").Text;
				// The favorite's address ends in .opml, and the box is expected to be ticked for
				// it.
				ticked = Get<CheckBox>(dialog, "_cbXOpml").Checked;
				Get<Button>(dialog, "_pbCancel").PerformClick();
			});

			Adaptor.ShowEditFavoriteDialog(favorite);

			Assert.Equal("List", name);
			Assert.True(ticked);
		}

		[Fact]
		public void OrganizeCreatesRenamesMovesAndDeletesAndClosingSavesIt()
		{
			string details = null;
			Exception renameNothing = null;
			int topLevel = 0;
			WhenShown<FavoritesManageDialog>(dialog =>
			{
				TreeViewOpmlDocument tree = Get<TreeViewOpmlDocument>(dialog, "_tvFavorites");
				tree.SelectedNode = null;
				// F2 with nothing selected must not throw. The recorded exception is checked after
				// the dialog closes.
				renameNothing = Record.Exception(() => Call(tree, "OnKeyUp", new KeyEventArgs(Keys.F2)));
				Get<Button>(dialog, "_btCreateFolder").PerformClick();
				// The created folder is the third top-level node, after News and Spare. Ending its
				// edit and raising OnAfterLabelEdit renames it to Renamed.
				TreeNodeOpmlOutline created = (TreeNodeOpmlOutline)tree.Nodes[2];
				created.EndEdit(true);
				Call(tree, "OnAfterLabelEdit", new NodeLabelEditEventArgs(created, "Renamed"));
				tree.SelectedNode = created;
				details = Get<Label>(dialog, "_labelDescription").Text;

				// Moves News into the new folder, which leaves Spare first, and Delete removes
				// Spare. Moving the folder into its own child must change nothing, leaving one
				// top-level item.
				Call(tree, "MoveNode", tree.Nodes[0], created);
				tree.SelectedNode = tree.Nodes[0];
				Call(tree, "OnKeyUp", new KeyEventArgs(Keys.Delete));
				Call(tree, "MoveNode", created, created.Nodes[0]);
				topLevel = Favorites.Body.Items.Count;
				dialog.Close();
			});
			Adaptor.ShowOrganizeFavoriteDialog();

			Assert.Null(renameNothing);
			Assert.Equal(1, topLevel);
			Assert.Contains("Name: Renamed", details);
			Assert.Equal(1, Get<TreeViewOpmlDocument>(_form, "_favorites").Nodes.Count);
			// Disposing the form saves the favorites, so reloading the file shows the organized
			// tree.
			_form.Dispose();
			OpmlDocument saved = new OpmlDocument(new Uri(_favoritesPath));
			Assert.Single(saved.Body.Items);
			Assert.Equal("Renamed", saved.Body.Items[0].Text);
			Assert.Equal("News", saved.Body.Items[0].Items[0].Text);
		}

		[Fact]
		public void DroppedLinkIsOfferedAsANewFavorite()
		{
			string url = null;
			WhenShown<FavoritesAddFavoriteDialog>(dialog =>
			{
				url = Get<TextBox>(dialog, "_textUrl").Text;
				Get<Button>(dialog, "_pbCancel").PerformClick();
			});
			// The dropped text holds the address, a line break and a title. Only the address
			// should reach the dialog.
			DataObject data = new DataObject(_server.Url + "feed.xml\nLoop Feed");

			Call(Get<EnvStatusBar>(_form, "_statusBar"), "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));

			Assert.Equal(_server.Url + "feed.xml", url);
		}
	}
}
