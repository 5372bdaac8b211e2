/*
 * Drives the MDI editor host through its menus, toolbar and dialogs. Start creates and shows a new
 * MdiParent. Dispose clears every child's Dirty flag before closing, so no save prompt stops the
 * run. Private members are reached by name through the FormTest helpers, and prompts are answered
 * by WhenShown callbacks queued before the click that shows them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Talvirel.Windows.Forms;
using Talvirel.Xml;
using Xunit;

namespace Talvirel.Tests
{
	public class MdiParentTests : FormTest
	{
		private MdiParent _form;

		private MdiParent Start()
		{
			_form = new MdiParent();
			_form.Show();
			Pump();
			return _form;
		}

		public override void Dispose()
		{
			if (_form != null && !_form.IsDisposed)
			{
				foreach (Form child in _form.MdiChildren)
					((IChildWindow)child).Dirty = false;
				_form.Close();
			}
			base.Dispose();
		}

		private MenuItem Menu(string name)
		{
			return Get<MenuItem>(_form, name);
		}

		private IChildWindow Active
		{
			get { return (IChildWindow)_form.ActiveMdiChild; }
		}

		private void Open(string path)
		{
			// OpenChannelLocal is private, so it is called by name. Pump lets the new child become
			// active before the test reads it.
			Call(_form, "OpenChannelLocal", path);
			Pump();
		}

		[Fact]
		public void StartJoinsMenusToolbarAndActions()
		{
			Start();

			Assert.Equal("talvirel.xml.editors", _form.Text);
			string[] captions = new string[4];
			for (int i = 0; i < 4; i++)
				captions[i] = _form.Menu.MenuItems[i].Text;
			Assert.Equal(new[] { "&File", "&View", "&Window", "&Help" }, captions);
			// With no document open, every command that needs one is disabled, while Load stays
			// enabled.
			foreach (string name in new[] { "_mnuFileSave", "_mnuFilePublish", "_mnuFileClose", "_mnuViewRefresh" })
				Assert.False(Menu(name).Enabled, name);
			Assert.False(Get<ToolBarButton>(_form, "_tbSave").Enabled);
			Assert.True(Get<ToolBarButton>(_form, "_tbLoad").Enabled);
			// The first New entry is Opml, the new-file menu marks its first entry as default, and
			// the open-file menu has two entries.
			Assert.Equal("Opml", Menu("_mnuFileNew").MenuItems[0].Text);
			Assert.True(Get<ContextMenu>(_form, "_cmNewFile").MenuItems[0].DefaultItem);
			Assert.Equal(2, Get<ContextMenu>(_form, "_cmOpenFile").MenuItems.Count);
		}

		[Fact]
		public void NewRssListsEachChangeAndEnablesSave()
		{
			Start();
			Menu("_mnuFileNew").MenuItems[1].PerformClick();
			Pump();

			Assert.IsType<FormWindowKindRss>(_form.ActiveMdiChild);
			// A new document is clean, so Save stays off until a change is made. Close is on as
			// soon as a child exists.
			Assert.False(Menu("_mnuFileSave").Enabled);
			Assert.True(Menu("_mnuFileClose").Enabled);

			((RssChannel)Active.Object).Title = "Changed";

			Assert.True(Menu("_mnuFileSave").Enabled);
			Assert.True(Get<ToolBarButton>(_form, "_tbSave").Enabled);
			// Each change is listed as class name, a dash, then the property name.
			Assert.Equal("RssChannel - Title", Get<ListBox>(_form.ActiveMdiChild, "_lbChanges").Items[0]);
		}

		[Fact]
		public void PlainNewMakesAnOpmlDocument()
		{
			Start();
			Menu("_mnuFileNew").PerformClick();
			Pump();

			Assert.IsType<FormWindowKindOpml>(_form.ActiveMdiChild);
			Assert.Empty(((OpmlDocument)Active.Object).Body.Items);
		}

		[Fact]
		public void OpenLocalFileShowsItemsInUtcAndGoesToRecentFiles()
		{
			Start();
			string path = Write("feed.xml", Feed);
			Open(path);

			ListView list = Get<ListView>(_form.ActiveMdiChild, "_lvFeed");
			Assert.Equal(3, list.Items.Count);
			// Item times are shown in UTC, so the cell must match a plain DateTime built from the
			// UTC clock values. The third item's fourth column is empty.
			Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0).ToString(), list.Items[1].SubItems[2].Text);
			Assert.Equal("", list.Items[2].SubItems[3].Text);
			// Recent entries are numbered from 0 and show the full path.
			Assert.Equal("0 " + path, Menu("_mnuFileRecents").MenuItems[0].Text);

			Open(Write("list.opml", "<opml><head><title>T</title></head><body><outline text=\"A\"/></body></opml>"));
			Assert.IsType<FormWindowKindOpml>(_form.ActiveMdiChild);
		}

		[Fact]
		public void OpenFromWebLoadsTheDocumentOverHttp()
		{
			using (Loopback server = new Loopback(c => Loopback.Answer(c, Feed)))
			{
				Start();
				WhenShown<FormOpenUrl>(dialog =>
				{
					Get<TextBox>(dialog, "_textUrl").Text = server.Url + "feed.xml";
					// The kind box holds WindowKind names, so the string Rss selects that kind.
					Get<ComboBox>(dialog, "_cbKind").SelectedItem = "Rss";
					Get<Button>(dialog, "_pbOK").PerformClick();
				});
				Menu("_mnuFileOpenRemote").PerformClick();
				Pump();

				Assert.Equal("Loop Feed", _form.ActiveMdiChild.Text);
				// A document loaded from the web has no file name.
				Assert.Equal(string.Empty, Active.Filename);
			}
		}

		[Fact]
		public void SaveWritesTheFileAndClearsDirty()
		{
			Start();
			string path = Write("feed.xml", Feed);
			Open(path);
			((RssChannel)Active.Object).Title = "Saved title";

			Menu("_mnuFileSave").PerformClick();

			// Reloading from disk proves the title was written. The save also clears Dirty and
			// disables Save.
			Assert.Equal("Saved title", new RssChannel(new Uri(path), null).Title);
			Assert.False(Active.Dirty);
			Assert.False(Menu("_mnuFileSave").Enabled);
		}

		[Fact]
		public void PublishPostsTheDocumentWithTheCredentials()
		{
			string user = null;
			// The server requires Basic authentication and records the user name and password the
			// request carried.
			using (Loopback server = new Loopback(c => user = ((HttpListenerBasicIdentity)c.User.Identity).Name + ":" + ((HttpListenerBasicIdentity)c.User.Identity).Password, AuthenticationSchemes.Basic))
			{
				Start();
				Open(Write("feed.xml", Feed));
				WhenShown<FormPublish>(dialog =>
				{
					Assert.False(Get<Button>(dialog, "_pbOK").Enabled);
					dialog.Uri = new Uri(server.Url + "publish");
					dialog.NetworkCredential = new NetworkCredential("editor", "secret");
					Get<Button>(dialog, "_pbOK").PerformClick();
				});
				Menu("_mnuFilePublish").PerformClick();

				Assert.Equal("editor:secret", user);
				// The last request's body must be the serialized feed.
				Assert.Contains("<title>Loop Feed</title>", server.Bodies[server.Bodies.Count - 1]);
			}
		}

		[Fact]
		public void RefreshWritesThePreviewFiles()
		{
			Start();
			Open(Write("feed.xml", Feed));
			File.Delete("rssfeed.html");

			Menu("_mnuViewRefresh").PerformClick();

			// The HTML preview may appear after the click returns, so the test polls for it before
			// reading the XML copy.
			WaitFor(() => Read("rssfeed.html").Contains("Second"));
			Assert.Contains("<title>Loop Feed</title>", File.ReadAllText("rssfeed.xml"));
		}

		/// <summary>
		/// Mono's copy of a top menu item, shown while a child is maximized (0 is the child's icon),
		/// opened as a user does.
		/// </summary>
		private MenuItem OpenCopy(int index)
		{
			// ActiveMenu and OnPopup are non-public and are reached by reflection. The popup is
			// what fills the copy's items.
			Menu active = (Menu)typeof(Form).GetProperty("ActiveMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form, null);
			MenuItem copy = active.MenuItems[index];
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(copy, new object[] { EventArgs.Empty });
			return copy;
		}

		private void SwitchThroughWindowList(int number)
		{
			// Index 3 is the copy of the Window menu. Its window list entries begin "&1 ", "&2 "
			// and so on.
			foreach (MenuItem item in OpenCopy(3).MenuItems)
				if (item.Text.StartsWith("&" + number + " "))
					item.PerformClick();
			Pump();
		}

		[Fact]
		public void ActionsFollowTheWindowSwitchedTo()
		{
			Start();
			Menu("_mnuFileNew").MenuItems[1].PerformClick();
			Pump();
			Form rss = _form.ActiveMdiChild;
			((RssChannel)Active.Object).Title = "Shown";
			Menu("_mnuFileNew").MenuItems[0].PerformClick();
			Pump();

			// Window 1 is the changed Rss child, so Save is enabled there. Window 2 is the clean
			// Opml child.
			SwitchThroughWindowList(1);
			Assert.Same(rss, Get<IChildWindow>(_form, "_activeWindow"));
			Assert.True(Get<ToolBarButton>(_form, "_tbSave").Enabled);

			SwitchThroughWindowList(2);
			Assert.False(Get<ToolBarButton>(_form, "_tbSave").Enabled);

			SwitchThroughWindowList(1);
			// Answering No to the save prompt closes the changed Rss window without saving,
			// leaving only the Opml window.
			WhenShown<Form>(box => box.DialogResult = DialogResult.No);
			Menu("_mnuFileClose").PerformClick();
			Pump();
			Assert.IsType<FormWindowKindOpml>(Assert.Single(_form.MdiChildren));
		}

		[Fact]
		public void CloseAsksForAChangedDocumentAndCancelKeepsItOpen()
		{
			Start();
			Open(Write("feed.xml", Feed));
			Active.Dirty = true;
			WhenShown<Form>(box => box.DialogResult = DialogResult.Cancel);
			Menu("_mnuFileClose").PerformClick();
			Assert.Single(_form.MdiChildren);

			Active.Dirty = false;
			Menu("_mnuFileClose").PerformClick();
			Pump();
			Assert.Empty(_form.MdiChildren);
			Assert.False(Menu("_mnuFileClose").Enabled);

			Menu("_mnuFileNew").MenuItems[1].PerformClick();
			Pump();
			Active.Dirty = true;
			WhenShown<Form>(box =>
			{
				// Answering Yes opens a second dialog, queued from inside the first callback.
				// Cancelling it must also keep the window open.
				WhenShown<Form>(save => save.DialogResult = DialogResult.Cancel);
				box.DialogResult = DialogResult.Yes;
			});
			Menu("_mnuFileClose").PerformClick();
			Assert.Single(_form.MdiChildren);
		}

		[Fact]
		public void RecentFilesKeepNineNewestFirstAndReopen()
		{
			Start();
			// Ten opens against a nine-entry list: feed0 drops off and feed9 comes first.
			for (int i = 0; i < 10; i++)
				Open(Write("feed" + i + ".xml", Feed));
			MenuItem recents = Menu("_mnuFileRecents");
			Assert.Equal(9, recents.MenuItems.Count);
			Assert.Equal("0 " + Path.Combine(Folder, "feed9.xml"), recents.MenuItems[0].Text);
			// The copy of the File menu, shown while a child is maximized, must carry the same
			// list. Its recent-files item is found by caption.
			foreach (MenuItem item in OpenCopy(1).MenuItems)
				if (item.Text == recents.Text)
					recents = item;
			Assert.Equal("0 " + Path.Combine(Folder, "feed9.xml"), recents.MenuItems[0].Text);

			// Entry 8 is feed1. Reopening it makes an eleventh window, although the file is
			// already open.
			recents.MenuItems[8].PerformClick();
			Pump();
			Assert.Equal(11, _form.MdiChildren.Length);
		}

		[Fact]
		public void WindowMenuTilesTheDocuments()
		{
			Start();
			Open(Write("a.xml", Feed));
			Open(Write("b.xml", Feed));
			foreach (Form child in _form.MdiChildren)
				child.WindowState = FormWindowState.Normal;

			Get<MenuItem>(_form, "_mnuWindowVertAlign").PerformClick();
			Pump();

			// Vertical tiling places the two windows side by side: different left edges, same top.
			Assert.NotEqual(_form.MdiChildren[0].Left, _form.MdiChildren[1].Left);
			Assert.Equal(_form.MdiChildren[0].Top, _form.MdiChildren[1].Top);
		}

		[Fact]
		public void AboutShowsTheProductAndVersion()
		{
			Start();
			string text = null;
			string version = null;
			WhenShown<FormAbout>(about =>
			{
				text = Get<Label>(about, "_labelProduct").Text;
				version = about.ProductVersion;
				about.Close();
			});
			Menu("_mnuHelpAbout").PerformClick();

			Assert.Contains("talvirel.xml.editors", text);
			Assert.Contains(version, text);
		}

		[Fact]
		public void TreeNodeOpmlRemovesOnlyItsPlaceholder()
		{
			MdiParent.TreeNodeOpml node = new MdiParent.TreeNodeOpml("Leaf");
			// The first removal runs on a node with no placeholder, the second after one is added.
			// Both must leave the node empty.
			node.RemoveDummyNode();
			node.AddDummyNode();
			node.RemoveDummyNode();
			Assert.Empty(node.Nodes);
		}

		[Fact]
		public void ExitWritesSettingsThatTheNextStartRestores()
		{
			Start();
			string path = Write("feed.xml", Feed);
			Open(path);
			((RssChannel)Active.Object).Title = "Saved on exit";
			Open(Write("list.opml", "<opml><head><title>T</title></head><body/></opml>"));
			// Sets a proxy password so the test can check that it never appears as plain text in
			// the settings file.
			Get<MdiParent.FormSettings>(_form, "_settings").ProxySettings.NetworkCredential = new NetworkCredential("proxy", "secret");
			_form.DesktopBounds = new Rectangle(40, 50, 700, 500);
			Rectangle bounds = _form.DesktopBounds;
			// Yes answers the save prompt for the changed feed, so exiting writes it to disk.
			WhenShown<Form>(box => box.DialogResult = DialogResult.Yes);
			Menu("_mnuFileExit").PerformClick();
			Assert.Equal("Saved on exit", new RssChannel(new Uri(path), null).Title);
			Assert.DoesNotContain("secret", File.ReadAllText("MdiParent_settings.bin"));

			// A second Start reads the settings written on exit and must restore the window bounds
			// and the recent-files list.
			Start();
			Assert.Equal(bounds, _form.DesktopBounds);
			Assert.Equal("0 " + path, Menu("_mnuFileRecents").MenuItems[0].Text);
		}
	}
}
