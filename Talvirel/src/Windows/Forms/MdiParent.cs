/*
 * Runs the main application window, an MDI container. It creates OPML or RSS child document
 * windows and opens them from local files or URLs. It saves and publishes them, and renders the
 * active child into two docked browser previews. The menus and toolbar are bound to a shared
 * action list, and every action's Execute goes to OnActionExecuted, which dispatches and then
 * recomputes enabled states through QueryUIStatus. The _activeWindow field, kept current by MDI
 * activation and by idle polling, is the state most methods share. Window bounds, recent files and
 * proxy settings are read in OnLoad and written in OnClosed through a data contract file.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.IO;
using System.Net;
using System.Xml;
using System.Runtime.Serialization;
using Crownwood.Magic.Common;
using Crownwood.Magic.Docking;
using Talvirel.Xml;
using Talvirel.Windows.Forms.Actions;

namespace Talvirel.Windows.Forms
{
	/// <summary>
	/// MDI parent window hosting the document windows and the preview panes.
	/// </summary>
	public class MdiParent : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created with the components container; InitializeComponent docks the HTML preview panel
		/// on the right and the XML preview panel at the bottom, with the toolbar as the outer
		/// control.
		/// </summary>
		private DockingManagerExtender	_dockingManager;

		/// <summary>
		/// Shared by the open and save dialogs. The order of the description and pattern pairs
		/// fixes the FilterIndex values that SaveChannelLocal chooses.
		/// </summary>
		private string _fileDialogFilter = "opml files (*.opml)|*.opml| rss files (*.xml)|*.xml";

		/// <summary>
		/// Holds the nine actions that InitializeComponent binds to menu items and toolbar buttons
		/// through SetAction; OnLoad subscribes OnActionExecuted to the Execute event of each one.
		/// </summary>
		private Talvirel.Windows.Forms.Actions.ActionList _actionList;

		private System.Windows.Forms.ToolBar       	toolBar1;
		private System.Windows.Forms.ToolBarButton 	_tbLoad;
		private System.Windows.Forms.ToolBarButton 	_tbSave;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton _tbNew;
		private System.Windows.Forms.ToolBarButton _tbAbout;
		private System.Windows.Forms.ToolBarButton _tbPublish;
		private System.Windows.Forms.ToolBarButton _tbRefresh;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem _mnuFileExit;
		private System.Windows.Forms.MenuItem _mnuFile;
		private System.Windows.Forms.MenuItem _mnuHelp;
		private System.Windows.Forms.MenuItem _mnuHelpAbout;
		private System.Windows.Forms.MenuItem _mnuFileNew;
		private System.Windows.Forms.MenuItem _mnuFileOpen;
		private System.Windows.Forms.MenuItem _mnuFileSave;
		private System.Windows.Forms.MenuItem _mnuFilePublish;
		private System.Windows.Forms.MenuItem _mnuFileExitSeparator;
		private System.Windows.Forms.MenuItem _mnuView;
		private System.Windows.Forms.MenuItem _mnuHelpWebSite;
		private System.Windows.Forms.ImageList _imageList;
		private Talvirel.Windows.Forms.Actions.Action _actNew;
		private Talvirel.Windows.Forms.Actions.Action _actOpenLocal;
		private Talvirel.Windows.Forms.Actions.Action _actOpenRemote;
		private Talvirel.Windows.Forms.Actions.Action _actSaveLocal;
		private Talvirel.Windows.Forms.Actions.Action _actSaveRemote;
		private Talvirel.Windows.Forms.Actions.Action _actExit;
		private Talvirel.Windows.Forms.Actions.Action _actRefresh;
		private Talvirel.Windows.Forms.Actions.Action _actAbout;
		private System.Windows.Forms.MenuItem _mnuFileOpenRemote;
		private System.Windows.Forms.MenuItem _mnuFileClose;
		private Talvirel.Windows.Forms.Actions.Action _actClose;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem _mnuViewRefresh;
		private System.Windows.Forms.MainMenu _mainMenu;
		private System.Windows.Forms.ToolBarButton _tbSep3;
		private System.Windows.Forms.ToolBarButton _tbSep4;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem _mnuFileRecents;

		private delegate void LoadChannelDelegate(string location);

		
		#region ctor / dtor
		/// <summary>
		/// Only builds the controls; settings, the recent-file menu, the New submenus and the
		/// action handlers are set up later in OnLoad.
		/// </summary>
		public MdiParent()
		{
			InitializeComponent();
		}
		#endregion // ctor / dtor

		/// <summary>
		/// STAThread puts the UI thread in a single-threaded apartment, which the common dialogs
		/// and the WebBrowser controls require.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MdiParent());
		}

		

		#region methods
		/// <summary>
		/// Catches and shows every exception itself, so callers never see a failed open. A relative
		/// path such as "a.opml" makes the Uri constructor throw, and that also ends in the message
		/// box.
		/// </summary>
		private void OpenDocument(string location)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				Uri uri = new Uri(location);

				// The child kind comes from the extension of the absolute URI, and only ".opml"
				// and ".xml" are matched, in any case. Any other extension gives null, and the
				// following Open call then throws into the catch below.
				IChildWindow childWnd = CreateChildWindow(uri.AbsoluteUri);

				childWnd.Open(uri);
				// Only a URI with an empty host, such as a local file path, keeps its location as
				// Filename. A document opened from the web gets an empty Filename, so a later save
				// asks for a local path instead of writing to the URL.
				childWnd.Filename = uri.Host.Length == 0 ? location : string.Empty;
				childWnd.Refresh();
				childWnd.Show();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Touches only Refresh, Close, Save and Publish; New, Open, Exit and About keep the
		/// enabled state set in InitializeComponent. Called after every action, every activation
		/// change and every property change of the active child.
		/// </summary>
		private void QueryUIStatus()
		{
			_actRefresh.Enabled = (_activeWindow != null);
			_actClose.Enabled = (_activeWindow != null);
			// Saving is offered only when the active child has unsaved changes. The other actions
			// need any active child.
			_actSaveLocal.Enabled =  (_activeWindow == null) ? false : _activeWindow.Dirty;
			_actSaveRemote.Enabled = (_activeWindow != null);
		}

		/// <summary>
		/// Hands the URL to the shell, which opens it with the default handler for that scheme.
		/// </summary>
		private void OpenHyperlink(string url)
		{
			System.Diagnostics.Process.Start(url);
		}

		/// <summary>
		/// The empty Filename makes the first save of the new document ask for a local path, and
		/// Open(null) starts it with no source.
		/// </summary>
		private void NewDocument(WindowKind windowKind)
		{
			IChildWindow newWin = CreateChildWindow(windowKind);

			_tbSave.Enabled = false;
			newWin.Filename = string.Empty;
			newWin.Open(null);
			newWin.Show();
		}

		/// <summary>
		/// Example: "C:\feeds\A.OPML" gives ".opml" after lowercasing and an OPML window,
		/// "feed.xml" an RSS window, and "feed.rss" null.
		/// </summary>
		private IChildWindow CreateChildWindow(string path)
		{
			IChildWindow childWindow = null;
			string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();

			if (ext == ".opml")
			{
				childWindow = CreateChildWindow(WindowKind.Opml);
			}
			else if (ext == ".xml")
			{
				childWindow = CreateChildWindow(WindowKind.Rss);
			}
			return childWindow;
		}

		/// <summary>
		/// Both kinds are attached to this form, maximized, and hooked to OnChildClosing so that
		/// closing a dirty child prompts for saving. A WindowKind with no case here returns null.
		/// </summary>
		private IChildWindow CreateChildWindow(WindowKind windowKind)
		{
			IChildWindow childWindow = null;

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				switch (windowKind)
				{		
					case WindowKind.Opml:
						FormWindowKindOpml frmOpml = new FormWindowKindOpml();
						frmOpml.MdiParent = this;
						frmOpml.WindowState = FormWindowState.Maximized;
						frmOpml.Closing += new CancelEventHandler(OnChildClosing);
						childWindow = frmOpml;
						break;

					case WindowKind.Rss:
						FormWindowKindRss childWinRss = new FormWindowKindRss();
						childWinRss.MdiParent = this;
						childWinRss.WindowState = FormWindowState.Maximized;
						childWinRss.Closing += new CancelEventHandler(OnChildClosing);
						childWindow = childWinRss;
						break;
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return childWindow;
		}

		/// <summary>
		/// A null filename shows the open dialog first; cancelling it returns with nothing opened
		/// and the recent list unchanged.
		/// </summary>
		private void OpenChannelLocal(string filename)
		{
			try
			{
				if (filename == null)
				{
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.Filter = _fileDialogFilter;
					openFileDialog.RestoreDirectory = true;

					if (openFileDialog.ShowDialog () != DialogResult.OK)
						return;

					filename = openFileDialog.FileName;
				}

				// Errors from opening are already reported inside OpenDocument. This inner catch
				// only stops the recent-file update from running after a failure.
				try
				{
					OpenDocument(filename);
					UpdateRecentFileList(filename);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Expects a non-null window; through the actions it is reached only while Save is enabled,
		/// that is, while an active child is dirty.
		/// </summary>
		private void SaveChannelLocal(IChildWindow window)
		{
			// An empty Filename marks a document that has no local path yet, either new or opened
			// from the web, so the user is asked for one.
			if (window.Filename == string.Empty)
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = _fileDialogFilter;
				saveFileDialog.RestoreDirectory = true;

				if (window.GetType() == typeof(FormWindowKindOpml))
				{
					// Filter indexes are 1-based and follow the order in _fileDialogFilter: 1 is
					// opml and 2 is rss.
					saveFileDialog.FilterIndex = 1;
				}
				else if (window.GetType() == typeof(FormWindowKindRss))
				{
					saveFileDialog.FilterIndex = 2;
				}

				if (saveFileDialog.ShowDialog () != DialogResult.OK)
					return;

				window.Filename = saveFileDialog.FileName;
			}

			// If Save throws, the exception leaves this method before the recent list is updated
			// and before Dirty is cleared, so the document stays marked as changed.
			window.Object.Save(window.Filename);
		
			UpdateRecentFileList(window.Filename);
			// Dirty is cleared only after a successful save. If the user cancels the dialog, the
			// method returns early and Dirty stays set.
			window.Dirty = false;
		}

		/// <summary>
		/// The URL dialog supplies both the document kind and the URI. The empty Filename makes a
		/// later save ask for a local path. Errors while creating or opening are caught without a
		/// message, and the finally restores the cursor, even after a cancelled dialog.
		/// </summary>
		private void OpenChannelNet()
		{
			try
			{
				using (FormOpenUrl formOpenUrl = new FormOpenUrl())
				{
					if (formOpenUrl.ShowDialog() != DialogResult.OK)
						return;

					Cursor = Cursors.WaitCursor;
					IChildWindow childWin = CreateChildWindow(formOpenUrl.WindowKind);
					childWin.Open(formOpenUrl.Uri);
					childWin.Filename = string.Empty;
					childWin.Refresh();
					childWin.Show();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the active document to the address entered in the dialog by "POST" with the
		/// entered credential. _activeWindow is non-null here because the Publish action is enabled
		/// only while a child is active.
		/// </summary>
		private void PublishChannel()
		{
			using (FormPublish formPublish = new FormPublish())
			{
				if (formPublish.ShowDialog() != DialogResult.OK)
					return;

				try
				{
					_activeWindow.Object.Publish(formPublish.Uri, null, "POST", formPublish.NetworkCredential);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// Closing the child raises its Closing event, so OnChildClosing may still ask to save or
		/// cancel the close.
		/// </summary>
		private void CloseChannel()
		{
			_activeWindow.Close();
			// Restores the plain product caption once the document window is closed.
			Text = ProductName;
		}

		private void ShowAboutDialog()
		{
			using (FormAbout frmAbout = new FormAbout())
				frmAbout.ShowDialog();
		}

		/// <summary>
		/// Null until ExchangeSettings(false) runs in OnLoad. After that it is never null, because
		/// a failed load assigns a fresh FormSettings.
		/// </summary>
		private FormSettings _settings;
		/// <summary>
		/// True writes _settings to the file, and false reads it back and applies it. Any exception
		/// in either direction, such as a missing file on the first start, replaces _settings with
		/// a new empty FormSettings.
		/// </summary>
		private void ExchangeSettings(bool store)
		{
			// The settings file name is derived from the type name, giving
			// "MdiParent_settings.bin", resolved relative to the current directory.
			string sFilename = GetType().Name + "_settings.bin";
			Stream fileStream = null;

			DataContractSerializer serializer = new DataContractSerializer(typeof(FormSettings));
			try
			{
				if (store == true)
				{
					// FileMode.Create truncates an existing settings file before writing.
					fileStream = File.Open(sFilename, FileMode.Create);
					try
					{
						// The current bounds are copied in just before writing, so the next start
						// restores the window's size and position.
						_settings.DesktopBounds   = this.DesktopBounds;
						serializer.WriteObject(fileStream, _settings);
					}
					finally
					{
						fileStream.Close();
					}
				}
				else
				{
					// FileMode.Open throws when the file does not exist. The catch then supplies
					// default settings, and no proxy is created.
					fileStream = File.Open(sFilename, FileMode.Open);
					try
					{
						_settings = (FormSettings)serializer.ReadObject(fileStream);
						this.DesktopBounds = _settings.DesktopBounds;
	
						// The proxy is built from the loaded settings. Nothing shown here attaches
						// it to a request.
						_webProxy = new WebProxy(_settings.ProxySettings.Uri);
						_webProxy.Credentials = _settings.ProxySettings.NetworkCredential;
					}
					finally
					{
						fileStream.Close();					
					}					
				}
			}
			catch(Exception)
			{
				_settings = new FormSettings();
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}
		}

		/// <summary>
		/// Example: with the list ["b", "a"] and path "a", removal gives ["b"] and insertion gives
		/// ["a", "b"]; the menu then shows "0 a" and "1 b".
		/// </summary>
		private void UpdateRecentFileList(string path)
		{
			if (path != null)
			{
				// Removing an existing entry before inserting it at the front keeps each path
				// once, with the most recent first.
				if (_settings.RecentFileList.Contains(path))
				{
					_settings.RecentFileList.Remove(path);
				}
				_settings.RecentFileList.Insert(0, path);
			}

			_mnuFileRecents.MenuItems.Clear();

			int cnt = 0;
			foreach (string fn in _settings.RecentFileList)
			{
				MenuItem menuItem = new MenuItem(cnt + " " + fn, new EventHandler(OnRecentMenuItemClick));
				_mnuFileRecents.MenuItems.Add(menuItem);
				cnt++;
				// Shows at most 9 entries, numbered 0 to 8, so every label prefix is one digit.
				// The stored list itself is not trimmed and keeps every path added.
				if (cnt == 9)
					break;
			}
		}

		/// <summary>
		/// Reuses the publish dialog as a proxy editor, prefilled from the settings. On OK the
		/// credential and address go into both _settings and _webProxy, creating the proxy if
		/// loading never did.
		/// </summary>
		private void _mnuToolsOptions_Click(object sender, System.EventArgs e)
		{
			FormPublish formPublish = new FormPublish();
			formPublish.Text = "Proxy settings";
			formPublish.NetworkCredential = _settings.ProxySettings.NetworkCredential;
			formPublish.Uri = _settings.ProxySettings.Uri;
			if(formPublish.ShowDialog() != DialogResult.OK)
				return;

			_settings.ProxySettings.NetworkCredential = formPublish.NetworkCredential;
			_settings.ProxySettings.Uri = formPublish.Uri;

			if (_webProxy == null)
				_webProxy = new WebProxy(_settings.ProxySettings.Uri);

			// update proxy settings
			_webProxy.Address = _settings.ProxySettings.Uri;
			_webProxy.Credentials = _settings.ProxySettings.NetworkCredential;

		}
		#endregion // methods


		#region display renderer
		/// <summary>
		/// Runs from the Refresh action and on every activation change. WaitCallback only supplies
		/// a delegate type that takes one object, and null is passed as that state.
		/// </summary>
		private void RefreshView()
		{
			_actRefresh.Enabled = false;

			// The transform and the navigation touch the browser controls and the cursor, so they
			// are queued to this form's thread and run after the current event. The Refresh action
			// is re-enabled right after the work is queued, not when it finishes.
			BeginInvoke(new WaitCallback(RefreshViewImp), new object[] { null });

			_actRefresh.Enabled = true;
		}

		/// <summary>
		/// _refreshLock is held for the whole transform and both navigations. The finally releases
		/// it and restores the cursor even when Transform throws.
		/// </summary>
		private void RefreshViewImp(object state)
		{
			Monitor.Enter(_refreshLock);
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// A child whose Object is null is treated like no child, and both previews go
				// blank.
				if (_activeWindow != null && _activeWindow.Object != null)
				{
					// Both preview files are fixed names resolved against the current directory.
					// Each refresh overwrites the output of the previous one.
					string tmpFilenameXml = Path.GetFullPath ("rssfeed.xml");
					string tmpFilenameHtml = Path.GetFullPath ("rssfeed.html");

					// The active child's XsltStyleSheet names a manifest resource embedded in this
					// assembly.
					using (Stream stream = GetType().Assembly.GetManifestResourceStream(_activeWindow.XsltStyleSheet))
					{
						_activeWindow.Object.Transform(new XmlTextReader(stream), tmpFilenameXml, tmpFilenameHtml);
					}

					NavigateXml(tmpFilenameXml);
					NavigateHtml(tmpFilenameHtml);
				}
				else
				{
					NavigateXml("about:blank");
					NavigateHtml("about:blank");
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				Monitor.Exit(_refreshLock);
			}
		}

		private void NavigateXml(string url)
		{
			_axWebBrowserXml.Navigate(url);
		}

		private void NavigateHtml(string url)
		{
			_axWebBrowserHtml.Navigate(url);
		}

		#endregion // display renderer

		#region event handlers
		/// <summary>
		/// The order matters: settings first, then the recent menu built from them, then the action
		/// handlers, the New menus and the idle hook, and finally an initial enabled state.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Text = ProductName;

			// Settings must load before the recent-file menu is built, because
			// UpdateRecentFileList reads _settings.RecentFileList. Passing null rebuilds the menu
			// without adding a path.
			ExchangeSettings(false);

			UpdateRecentFileList(null);

			// Every action's Execute goes to a single dispatcher, which tells the actions apart by
			// the sender.
			foreach (Talvirel.Windows.Forms.Actions.Action action in _actionList.Actions)
			{
				action.Execute += new EventHandler(OnActionExecuted);
			}
    
			foreach (string entry in Enum.GetNames(typeof(WindowKind)))
			{
				// Each WindowKind name becomes a menu caption. OnNewDocument parses that caption
				// back with Enum.Parse, so the captions must stay equal to the enum names.
				MenuItem menuItem = new MenuItem(entry, new EventHandler(OnNewDocument));

				_mnuFileNew.MenuItems.Add(menuItem);
				// A clone is needed because a MenuItem can belong to only one parent menu; the
				// same holds for the Open items added to the toolbar drop-down below.
				_cmNewFile.MenuItems.Add(menuItem.CloneMenu());
			}
			// Assumes WindowKind has at least one member. The first member is also the kind
			// created by the plain New action.
			_cmNewFile.MenuItems[0].DefaultItem = true;

			_cmOpenFile.MenuItems.Add(_mnuFileOpen.CloneMenu());
			_cmOpenFile.MenuItems.Add(_mnuFileOpenRemote.CloneMenu());
			_mnuFile.Popup += new EventHandler(OnFileMenuPopup);
			Application.Idle += new EventHandler(OnApplicationIdle);

			// new action state
			QueryUIStatus();
		}

		/// <summary>
		/// Parses the caption with ignoreCase true, so the caption must equal a WindowKind name
		/// apart from letter case.
		/// </summary>
		private void OnNewDocument(object sender, EventArgs e)
		{
			NewDocument((WindowKind)Enum.Parse(typeof(WindowKind), ((MenuItem)sender).Text, true));
		}

		/// <summary>
		/// Application.Idle is a static event, so the handler is removed here, or the closed form
		/// would still be called. Settings are stored after that.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			Application.Idle -= new EventHandler(OnApplicationIdle);
			ExchangeSettings(true);
			base.OnClosed(e);
		}

		/// <summary>
		/// Compares the sender against each action in turn. After any branch, including one that
		/// closes a window, the enabled states are recomputed.
		/// </summary>
		private void OnActionExecuted(object sender, EventArgs e)
		{
			if(sender.Equals(_actNew))
			{
				// Uses the first declared WindowKind, matching the default item of the New
				// drop-down.
				NewDocument((WindowKind)Enum.GetValues(typeof(WindowKind)).GetValue(0));
			}
			else if (sender.Equals(_actOpenLocal))
			{
				OpenChannelLocal(null);
			}
			else if (sender.Equals(_actSaveLocal))
			{
				SaveChannelLocal(_activeWindow);
			}
			else if (sender.Equals(_actOpenRemote))
			{
				OpenChannelNet();
			}
			else if (sender.Equals(_actSaveRemote))
			{
				PublishChannel();
			}
			else if (sender.Equals(_actAbout))
			{
				ShowAboutDialog();
			}
			else if (sender.Equals(_actRefresh))
			{
				RefreshView();
			}
			else if (sender.Equals(_actExit))
			{
				Close();
			}
			else if (sender.Equals(_actClose))
			{
				CloseChannel();
			}
			QueryUIStatus();
		}

		/// <summary>
		/// Opens the project's home page in the default browser.
		/// </summary>
		private void _mnuHelpWebSite_Click(object sender, System.EventArgs e)
		{
			OpenHyperlink ("http://homepage.example");
		}

        /// <summary>
        /// Marks the active child as clean and recomputes the action state, which disables Save.
        /// </summary>
        private void _actClose_Update(object sender, System.EventArgs e)
        {
            _activeWindow.Dirty =false;
            QueryUIStatus();
        }

		private void OnRecentMenuItemClick(object sender, EventArgs e)
		{
			string text = ((System.Windows.Forms.MenuItem)sender).Text;
			// Each recent-file menu text is the index digit plus a space, as built in
			// UpdateRecentFileList, so the path starts at offset 2. For example, "3
			// C:\feeds\a.opml" opens "C:\feeds\a.opml". This holds only while the index stays a
			// single digit, which the cap of 9 entries ensures.
			string filename = text.Substring(2, text.Length - 2);
			OpenDocument(filename);

			// Opening through a recent entry calls OpenDocument directly, so the order of the
			// recent list does not change.
			QueryUIStatus();
		}

		/// <summary>
		/// Mono shows the File menu of a maximized child as a copy made when that child opened, and
		/// the copy keeps this handler. When it opens, the copy's Recent Files is brought in step.
		/// </summary>
		private void OnFileMenuPopup(object sender, EventArgs e)
		{
			foreach (MenuItem menuItem in ((MenuItem)sender).MenuItems)
			{
				// Copies are found by their text "&Recent Files" and told apart from this form's
				// own submenu by reference; each recent item is cloned because it already belongs
				// to that submenu.
				if (menuItem.Text == _mnuFileRecents.Text && menuItem != _mnuFileRecents)
				{
					menuItem.MenuItems.Clear();
					foreach (MenuItem recent in _mnuFileRecents.MenuItems)
						menuItem.MenuItems.Add(recent.CloneMenu());
				}
			}
		}

		/// <summary>
		/// Null when no child is active, or when the active child does not implement IChildWindow.
		/// </summary>
		private IChildWindow _activeWindow;
		private object _refreshLock = new object();

		private System.Windows.Forms.MenuItem _mnuWindow;
		private System.Windows.Forms.MenuItem _mnuWindowCascade;
		private System.Windows.Forms.MenuItem _mnuWindowHorzAlign;
		private System.Windows.Forms.MenuItem _mnuWindowVertAlign;
		private System.Windows.Forms.ContextMenu _cmNewFile;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ContextMenu _cmOpenFile;
		private System.Windows.Forms.WebBrowser _axWebBrowserHtml;
		private System.Windows.Forms.Panel _panelXmlPreview;
		private System.Windows.Forms.Panel _panelHtmlPreview;
		private System.Windows.Forms.WebBrowser _axWebBrowserXml;
		/// <summary>
		/// Built from the loaded settings or from the proxy options dialog; it stays null when
		/// neither has run.
		/// </summary>
		private System.Net.WebProxy _webProxy;

		/// <summary>
		/// Also called directly by OnApplicationIdle with EventArgs.Empty whenever the stored
		/// window differs from ActiveMdiChild.
		/// </summary>
		protected override void OnMdiChildActivate(EventArgs e)
		{
			// Reference comparison between the interface field and the active child Form. It is
			// true when a different child, or no child, becomes active.
			bool isChanged = (_activeWindow != this.ActiveMdiChild);

			if(isChanged  && _activeWindow != null)
			{
				// The handler is detached from the previously active child before it is replaced.
				// Without this, a background child would keep updating the action state.
				_activeWindow.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
			}
			base.OnMdiChildActivate(e);	

			_activeWindow = this.ActiveMdiChild as IChildWindow;

			if(isChanged && _activeWindow != null)
			{
				_activeWindow.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			}
			// Every activation change rebuilds both previews. With no active child they are reset
			// to about:blank.
			RefreshView();
			QueryUIStatus();
		}

		/// <summary>
		/// Responds to any property change of the active child whatever its name, so a child that
		/// raises it when Dirty changes gets Save enabled or disabled at once.
		/// </summary>
		void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			QueryUIStatus();
		}

		private void _mnuWindowCascade_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(System.Windows.Forms.MdiLayout.Cascade);
		}

		private void _mnuWindowHorzAlign_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(System.Windows.Forms.MdiLayout.TileHorizontal);
		}

		private void _mnuWindowVertAlign_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(System.Windows.Forms.MdiLayout.TileVertical);
		}

		private void _axWebBrowserHtml_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			string url = e.Url.ToString();

			if (url == "about:blank")
				return;
		}

		/// <summary>
		/// Under Mono, a switch to another child, or the close of the last one, raises no
		/// MdiChildActivate, and a switch through the Window list raises nothing at all; so the
		/// active window is taken again whenever the application goes idle.
		/// </summary>
		private void OnApplicationIdle(object sender, EventArgs e)
		{
			if (_activeWindow != this.ActiveMdiChild)
				OnMdiChildActivate(EventArgs.Empty);
		}

		/// <summary>
		/// Attached to every child by CreateChildWindow. A clean child closes without a prompt, and
		/// No closes a dirty child without saving.
		/// </summary>
		private void OnChildClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IChildWindow child = (IChildWindow)sender;

			if (!child.Dirty)
				return;

			// Yes saves the closing child; if its save dialog is cancelled it stays dirty, and like
			// Cancel, e.Cancel keeps the window open.
			switch(MessageBox.Show("Would you like to save your changes?", "Save", MessageBoxButtons.YesNoCancel))
			{
				case DialogResult.Yes:
					SaveChannelLocal(child);
					e.Cancel = child.Dirty;
					break;
				case DialogResult.No:
					break;
				case DialogResult.Cancel:
					e.Cancel = true;
					break;
				default:
					break; 
			}
		}
		#endregion // event handlers

		#region dispose / codegen

		/// <summary>
		/// Disposing the components container also disposes the image list, the actions, the action
		/// list and the docking manager, which were created with it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The designer-built layout. The menu captions set here matter elsewhere: OnFileMenuPopup
		/// matches copies by the "&amp;Recent Files" text, and the filter order in the dialogs
		/// depends on _fileDialogFilter.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Talvirel.Windows.Forms.MdiParent));
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._actionList = new Talvirel.Windows.Forms.Actions.ActionList(this.components);
			this._actNew = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actOpenLocal = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actOpenRemote = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actSaveLocal = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actSaveRemote = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actExit = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actRefresh = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actAbout = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._actClose = new Talvirel.Windows.Forms.Actions.Action(this.components);
			this._dockingManager = new DockingManagerExtender(this.components);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this._tbNew = new System.Windows.Forms.ToolBarButton();
			this._cmNewFile = new System.Windows.Forms.ContextMenu();
			this._tbLoad = new System.Windows.Forms.ToolBarButton();
			this._cmOpenFile = new System.Windows.Forms.ContextMenu();
			this._tbSave = new System.Windows.Forms.ToolBarButton();
			this._tbPublish = new System.Windows.Forms.ToolBarButton();
			this._tbSep3 = new System.Windows.Forms.ToolBarButton();
			this._tbRefresh = new System.Windows.Forms.ToolBarButton();
			this._tbSep4 = new System.Windows.Forms.ToolBarButton();
			this._tbAbout = new System.Windows.Forms.ToolBarButton();
			this._axWebBrowserHtml = new System.Windows.Forms.WebBrowser();
			this._panelHtmlPreview = new System.Windows.Forms.Panel();
			this._panelXmlPreview = new System.Windows.Forms.Panel();
			this._axWebBrowserXml = new System.Windows.Forms.WebBrowser();
			this._mnuFileNew = new System.Windows.Forms.MenuItem();
			this._mnuFileOpen = new System.Windows.Forms.MenuItem();
			this._mnuFileSave = new System.Windows.Forms.MenuItem();
			this._mnuFilePublish = new System.Windows.Forms.MenuItem();
			this._mnuFileExit = new System.Windows.Forms.MenuItem();
			this._mnuFileOpenRemote = new System.Windows.Forms.MenuItem();
			this._mnuFileClose = new System.Windows.Forms.MenuItem();
			this._mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this._mnuViewRefresh = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this._tbSep3 = new System.Windows.Forms.ToolBarButton();
			this._tbSep4 = new System.Windows.Forms.ToolBarButton();
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._mnuFile = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this._mnuFileRecents = new System.Windows.Forms.MenuItem();
			this._mnuFileExitSeparator = new System.Windows.Forms.MenuItem();
			this._mnuView = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this._mnuWindow = new System.Windows.Forms.MenuItem();
			this._mnuWindowCascade = new System.Windows.Forms.MenuItem();
			this._mnuWindowHorzAlign = new System.Windows.Forms.MenuItem();
			this._mnuWindowVertAlign = new System.Windows.Forms.MenuItem();
			this._mnuHelp = new System.Windows.Forms.MenuItem();
			this._mnuHelpWebSite = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this._panelHtmlPreview.SuspendLayout();
			this._panelXmlPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._imageList.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _actionList
			// 
			this._actionList.Actions.AddRange(new Talvirel.Windows.Forms.Actions.Action[] {
																							 this._actNew,
																							 this._actOpenLocal,
																							 this._actOpenRemote,
																							 this._actSaveLocal,
																							 this._actSaveRemote,
																							 this._actExit,
																							 this._actRefresh,
																							 this._actAbout,
																							 this._actClose});
			this._actionList.Count = 9;
			this._actionList.ImageList = this._imageList;
			this._actionList.ShowTextOnToolBar = false;
			this._actionList.Tag = null;
			// 
			// _actNew
			// 
			this._actNew.Checked = false;
			this._actNew.Enabled = true;
			this._actNew.Hint = "New file";
			this._actNew.ImageIndex = 0;
			this._actNew.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actNew.Tag = null;
			this._actNew.Text = "New";
			this._actNew.Visible = true;
			// 
			// _actOpenLocal
			// 
			this._actOpenLocal.Checked = false;
			this._actOpenLocal.Enabled = true;
			this._actOpenLocal.Hint = "Open file from local storage";
			this._actOpenLocal.ImageIndex = 2;
			this._actOpenLocal.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this._actOpenLocal.Tag = null;
			this._actOpenLocal.Text = "File...";
			this._actOpenLocal.Visible = true;
			// 
			// _actOpenRemote
			// 
			this._actOpenRemote.Checked = false;
			this._actOpenRemote.Enabled = true;
			this._actOpenRemote.Hint = "Import file from web";
			this._actOpenRemote.ImageIndex = 1;
			this._actOpenRemote.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actOpenRemote.Tag = null;
			this._actOpenRemote.Text = "File from web...";
			this._actOpenRemote.Visible = true;
			// 
			// _actSaveLocal
			// 
			this._actSaveLocal.Checked = false;
			this._actSaveLocal.Enabled = true;
			this._actSaveLocal.Hint = "Save file to local storage";
			this._actSaveLocal.ImageIndex = 3;
			this._actSaveLocal.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this._actSaveLocal.Tag = null;
			this._actSaveLocal.Text = "Save";
			this._actSaveLocal.Visible = true;
			// 
			// _actSaveRemote
			// 
			this._actSaveRemote.Checked = false;
			this._actSaveRemote.Enabled = true;
			this._actSaveRemote.Hint = "Publish file";
			this._actSaveRemote.ImageIndex = 1;
			this._actSaveRemote.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actSaveRemote.Tag = null;
			this._actSaveRemote.Text = "Publish...";
			this._actSaveRemote.Visible = true;
			// 
			// _actExit
			// 
			this._actExit.Checked = false;
			this._actExit.Enabled = true;
			this._actExit.Hint = "Exit the application";
			this._actExit.ImageIndex = 9;
			this._actExit.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actExit.Tag = null;
			this._actExit.Text = "Exit";
			this._actExit.Visible = true;
			// 
			// _actRefresh
			// 
			this._actRefresh.Checked = false;
			this._actRefresh.Enabled = true;
			this._actRefresh.Hint = "Refreshes the display";
			this._actRefresh.ImageIndex = 5;
			this._actRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
			this._actRefresh.Tag = null;
			this._actRefresh.Text = "Refresh";
			this._actRefresh.Visible = true;
			// 
			// _actAbout
			// 
			this._actAbout.Checked = false;
			this._actAbout.Enabled = true;
			this._actAbout.Hint = "About";
			this._actAbout.ImageIndex = 4;
			this._actAbout.Shortcut = System.Windows.Forms.Shortcut.F1;
			this._actAbout.Tag = null;
			this._actAbout.Text = "About";
			this._actAbout.Visible = true;
			// 
			// _actClose
			// 
			this._actClose.Checked = false;
			this._actClose.Enabled = true;
			this._actClose.Hint = null;
			this._actClose.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actClose.Tag = null;
			this._actClose.Text = "Close";
			this._actClose.Visible = true;
			// 
			// _dockingManager
			// 
			this._dockingManager.AutomaticStatePersistence = false;
			this._dockingManager.ContainerControl = this;
			this._dockingManager.InnerControl = null;
			this._dockingManager.OuterControl = this.toolBar1;
			this._dockingManager.PlainTabBorder = false;
			this._dockingManager.VisualStyle = Crownwood.Magic.Common.VisualStyle.IDE;
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this._tbNew,
																						this._tbLoad,
																						this._tbSave,
																						this._tbPublish,
																						this._tbSep3,
																						this._tbRefresh,
																						this._tbSep4,
																						this._tbAbout});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this._imageList;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(408, 28);
			this.toolBar1.TabIndex = 1;
			// 
			// _tbNew
			// 
			this._actionList.SetAction(this._tbNew, this._actNew);
			this._tbNew.DropDownMenu = this._cmNewFile;
			this._tbNew.ImageIndex = 0;
			this._tbNew.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this._tbNew.ToolTipText = "New file";
			this._tbNew.ToolTipText = "New";
			// 
			// _tbLoad
			// 
			this._actionList.SetAction(this._tbLoad, this._actOpenLocal);
			this._tbLoad.DropDownMenu = this._cmOpenFile;
			this._tbLoad.ImageIndex = 2;
			this._tbLoad.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this._tbLoad.ToolTipText = "Open file from local storage (CtrlO)";
			this._tbLoad.ToolTipText = "File... (CtrlO)";
			// 
			// _tbSave
			// 
			this._actionList.SetAction(this._tbSave, this._actSaveLocal);
			this._tbSave.ImageIndex = 3;
			this._tbSave.ToolTipText = "Save file to local storage (CtrlS)";
			this._tbSave.ToolTipText = "Save (CtrlS)";
			// 
			// _tbPublish
			// 
			this._actionList.SetAction(this._tbPublish, this._actSaveRemote);
			this._tbPublish.ImageIndex = 1;
			this._tbPublish.ToolTipText = "Publish file";
			this._tbPublish.ToolTipText = "Publish...";
			// 
			// _tbSep3
			// 
			this._tbSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// _tbRefresh
			// 
			this._actionList.SetAction(this._tbRefresh, this._actRefresh);
			this._tbRefresh.ImageIndex = 5;
			this._tbRefresh.ToolTipText = "Refreshes the display (F5)";
			this._tbRefresh.ToolTipText = "Refresh (F5)";
			// 
			// _tbSep4
			// 
			this._tbSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// _tbAbout
			// 
			this._actionList.SetAction(this._tbAbout, this._actAbout);
			this._tbAbout.ImageIndex = 4;
			this._tbAbout.ToolTipText = "About";
			// 
			// _axWebBrowserHtml
			// 
			this._dockingManager.SetADockingEnable(this._axWebBrowserHtml, false);
			this._dockingManager.SetCloseButton(this._axWebBrowserHtml, false);
			this._dockingManager.SetCloseOnHide(this._axWebBrowserHtml, false);
			this._axWebBrowserHtml.Navigating += new WebBrowserNavigatingEventHandler(this._axWebBrowserHtml_Navigating);
			this._axWebBrowserHtml.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dockingManager.SetDockingStyle(this._axWebBrowserHtml, System.Windows.Forms.DockStyle.Left);
			this._dockingManager.SetFullTitle(this._axWebBrowserHtml, "_axWebBrowserHtml");
			this._dockingManager.SetIcon(this._axWebBrowserHtml, null);
			this._axWebBrowserHtml.Location = new System.Drawing.Point(0, 0);
			this._axWebBrowserHtml.Size = new System.Drawing.Size(112, 56);
			this._dockingManager.SetTabbedMode(this._axWebBrowserHtml, true);
			this._axWebBrowserHtml.TabIndex = 9;
			this._dockingManager.SetTitle(this._axWebBrowserHtml, "_axWebBrowserHtml");
			// 
			// _panelHtmlPreview
			// 
			this._dockingManager.SetADockingEnable(this._panelHtmlPreview, true);
			this._dockingManager.SetCloseButton(this._panelHtmlPreview, false);
			this._dockingManager.SetCloseOnHide(this._panelHtmlPreview, false);
			this._panelHtmlPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this._axWebBrowserHtml});
			this._dockingManager.SetDockingStyle(this._panelHtmlPreview, System.Windows.Forms.DockStyle.Right);
			this._dockingManager.SetFullTitle(this._panelHtmlPreview, "HTML Preview");
			this._dockingManager.SetIcon(this._panelHtmlPreview, ((System.Drawing.Icon)(resources.GetObject("_panelHtmlPreview.Icon"))));
			this._panelHtmlPreview.Location = new System.Drawing.Point(208, 64);
			this._panelHtmlPreview.Name = "_panelHtmlPreview";
			this._panelHtmlPreview.Size = new System.Drawing.Size(112, 56);
			this._dockingManager.SetTabbedMode(this._panelHtmlPreview, true);
			this._panelHtmlPreview.TabIndex = 11;
			this._dockingManager.SetTitle(this._panelHtmlPreview, "HTML Preview");
			// 
			// _panelXmlPreview
			// 
			this._dockingManager.SetADockingEnable(this._panelXmlPreview, true);
			this._dockingManager.SetCloseButton(this._panelXmlPreview, false);
			this._dockingManager.SetCloseOnHide(this._panelXmlPreview, false);
			this._panelXmlPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this._axWebBrowserXml});
			this._dockingManager.SetDockingStyle(this._panelXmlPreview, System.Windows.Forms.DockStyle.Bottom);
			this._dockingManager.SetFullTitle(this._panelXmlPreview, "XML Preview");
			this._dockingManager.SetIcon(this._panelXmlPreview, ((System.Drawing.Icon)(resources.GetObject("_panelXmlPreview.Icon"))));
			this._panelXmlPreview.Location = new System.Drawing.Point(148, 108);
			this._panelXmlPreview.Name = "_panelXmlPreview";
			this._panelXmlPreview.Size = new System.Drawing.Size(112, 56);
			this._dockingManager.SetTabbedMode(this._panelXmlPreview, true);
			this._panelXmlPreview.TabIndex = 13;
			this._dockingManager.SetTitle(this._panelXmlPreview, "XML Preview");
			// 
			// _axWebBrowserXml
			// 
			this._dockingManager.SetADockingEnable(this._axWebBrowserXml, false);
			this._dockingManager.SetCloseButton(this._axWebBrowserXml, false);
			this._dockingManager.SetCloseOnHide(this._axWebBrowserXml, false);
			this._axWebBrowserXml.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dockingManager.SetDockingStyle(this._axWebBrowserXml, System.Windows.Forms.DockStyle.Left);
			this._dockingManager.SetFullTitle(this._axWebBrowserXml, "_axWebBrowserXml");
			this._dockingManager.SetIcon(this._axWebBrowserXml, null);
			this._axWebBrowserXml.Location = new System.Drawing.Point(0, 0);
			this._axWebBrowserXml.Size = new System.Drawing.Size(112, 56);
			this._dockingManager.SetTabbedMode(this._axWebBrowserXml, true);
			this._axWebBrowserXml.TabIndex = 9;
			this._dockingManager.SetTitle(this._axWebBrowserXml, "_axWebBrowserXml");
			// 
			// _mnuFileNew
			// 
			this._actionList.SetAction(this._mnuFileNew, this._actNew);
			this._mnuFileNew.Index = 0;
			this._mnuFileNew.Text = "New";
			// 
			// _mnuFileOpen
			// 
			this._actionList.SetAction(this._mnuFileOpen, this._actOpenLocal);
			this._mnuFileOpen.Index = 0;
			this._mnuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this._mnuFileOpen.Text = "File...";
			// 
			// _mnuFileSave
			// 
			this._actionList.SetAction(this._mnuFileSave, this._actSaveLocal);
			this._mnuFileSave.Index = 4;
			this._mnuFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this._mnuFileSave.Text = "Save";
			// 
			// _mnuFilePublish
			// 
			this._actionList.SetAction(this._mnuFilePublish, this._actSaveRemote);
			this._mnuFilePublish.Index = 5;
			this._mnuFilePublish.Text = "Publish...";
			// 
			// _mnuFileExit
			// 
			this._actionList.SetAction(this._mnuFileExit, this._actExit);
			this._mnuFileExit.Index = 9;
			this._mnuFileExit.Text = "Exit";
			// 
			// _mnuFileOpenRemote
			// 
			this._actionList.SetAction(this._mnuFileOpenRemote, this._actOpenRemote);
			this._mnuFileOpenRemote.Index = 1;
			this._mnuFileOpenRemote.Text = "File from web...";
			// 
			// _mnuFileClose
			// 
			this._actionList.SetAction(this._mnuFileClose, this._actClose);
			this._mnuFileClose.Index = 2;
			this._mnuFileClose.Text = "Close";
			// 
			// _mnuHelpAbout
			// 
			this._actionList.SetAction(this._mnuHelpAbout, this._actAbout);
			this._mnuHelpAbout.Index = 2;
			this._mnuHelpAbout.Shortcut = System.Windows.Forms.Shortcut.F1;
			this._mnuHelpAbout.Text = "About";
			// 
			// _mnuViewRefresh
			// 
			this._actionList.SetAction(this._mnuViewRefresh, this._actRefresh);
			this._mnuViewRefresh.Index = 1;
			this._mnuViewRefresh.MergeOrder = 10;
			this._mnuViewRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
			this._mnuViewRefresh.Text = "Refresh";
			// 
			// _tbSep3
			// 
			this._tbSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// _tbSep4
			// 
			this._tbSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this._mnuFile,
																					   this._mnuView,
																					   this._mnuWindow,
																					   this._mnuHelp});
			// 
			// _mnuFile
			// 
			this._mnuFile.Index = 0;
			this._mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this._mnuFileNew,
																					 this.menuItem5,
																					 this._mnuFileClose,
																					 this.menuItem8,
																					 this._mnuFileSave,
																					 this._mnuFilePublish,
																					 this.menuItem3,
																					 this._mnuFileRecents,
																					 this._mnuFileExitSeparator,
																					 this._mnuFileExit});
			this._mnuFile.Text = "&File";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this._mnuFileOpen,
																					   this._mnuFileOpenRemote});
			this.menuItem5.Text = "Open";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// _mnuFileRecents
			// 
			this._mnuFileRecents.Index = 7;
			this._mnuFileRecents.Text = "&Recent Files";
			// 
			// _mnuFileExitSeparator
			// 
			this._mnuFileExitSeparator.Index = 8;
			this._mnuFileExitSeparator.Text = "-";
			// 
			// _mnuView
			// 
			this._mnuView.Index = 1;
			this._mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this._mnuViewRefresh});
			this._mnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this._mnuView.Text = "&View";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MergeOrder = 9;
			this.menuItem1.Text = "-";
			// 
			// _mnuWindow
			// 
			this._mnuWindow.Index = 2;
			this._mnuWindow.MdiList = true;
			this._mnuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this._mnuWindowCascade,
																					   this._mnuWindowHorzAlign,
																					   this._mnuWindowVertAlign});
			this._mnuWindow.Text = "&Window";
			// 
			// _mnuWindowCascade
			// 
			this._mnuWindowCascade.Index = 0;
			this._mnuWindowCascade.Text = "&Cascade";
			this._mnuWindowCascade.Click += new System.EventHandler(this._mnuWindowCascade_Click);
			// 
			// _mnuWindowHorzAlign
			// 
			this._mnuWindowHorzAlign.Index = 1;
			this._mnuWindowHorzAlign.Text = "&Tile Horizontal";
			this._mnuWindowHorzAlign.Click += new System.EventHandler(this._mnuWindowHorzAlign_Click);
			// 
			// _mnuWindowVertAlign
			// 
			this._mnuWindowVertAlign.Index = 2;
			this._mnuWindowVertAlign.Text = "&Tile Vertical";
			this._mnuWindowVertAlign.Click += new System.EventHandler(this._mnuWindowVertAlign_Click);
			// 
			// _mnuHelp
			// 
			this._mnuHelp.Index = 3;
			this._mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this._mnuHelpWebSite,
																					 this.menuItem2,
																					 this._mnuHelpAbout});
			this._mnuHelp.Text = "&Help";
			// 
			// _mnuHelpWebSite
			// 
			this._mnuHelpWebSite.Index = 0;
			this._mnuHelpWebSite.Text = "talvirel.net web site";
			this._mnuHelpWebSite.Click += new System.EventHandler(this._mnuHelpWebSite_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// MdiParent
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 640);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this._panelXmlPreview,
																		  this._panelHtmlPreview,
																		  this.toolBar1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this._mainMenu;
			this.Name = "MdiParent";
			this.Text = "talvirel.xml.editors";
			this._panelHtmlPreview.ResumeLayout(false);
			this._panelXmlPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion // dispose / codegen

		#region TreeNode extensions
		public class TreeNodeOpml : System.Windows.Forms.TreeNode
		{
			OpmlOutline _outline;

			#region ctor / dtor
			public TreeNodeOpml() : base ()
			{
			}

			public TreeNodeOpml(string text) : base (text)
			{
			}

			public TreeNodeOpml(string text, int imageIndex, int selectedImageIndex) : base (text, imageIndex, selectedImageIndex)
			{
			}
			#endregion // ctor / dtor

			#region methods
			/// <summary>
			/// Does not check for an existing placeholder. Two calls leave two placeholders, and
			/// RemoveDummyNode then removes neither, because it needs exactly one child.
			/// </summary>
			public virtual void AddDummyNode()
			{
				this.Nodes.Add (new TreeNodeOpml ("@@Dummy@@"));
			}
	
			public virtual void RemoveDummyNode()
			{
				// The dummy is removed only when it is the single child node. It marks a node
				// whose children have not been filled in yet.
				if ((this.Nodes.Count == 1) && (this.Nodes[0].Text == "@@Dummy@@") )
					this.Nodes[0].Remove ();
			}
			#endregion // methods

			#region properties
			public virtual OpmlOutline Outline
			{
				get {return _outline;}
				set {_outline = value;}
			}
			#endregion // properties
		}
		#endregion // TreeNode extensions

		#region FormSettings
		/// <summary>
		/// Written and read by ExchangeSettings. DataContractSerializer does not run this class's
		/// constructor when deserializing, so a loaded instance gets its values only from the file.
		/// </summary>
		[Serializable()]	
		public class FormSettings
		{
			private Rectangle _desktopBounds;
			private StringCollection _recentFileList;
			private NetworkCredentialInfo _proxySettings;

			#region ctor / dtor
			/// <summary>
			/// A new instance starts with an empty recent list and empty proxy settings, so the
			/// callers need no null checks on defaults.
			/// </summary>
			public FormSettings()
			{
				_recentFileList = new StringCollection();
				ProxySettings = new NetworkCredentialInfo();
			}
			#endregion // ctor / dtor

			#region properties
			public NetworkCredentialInfo ProxySettings
			{
				get {return _proxySettings;}
				set {_proxySettings = value;}
			}

			public Rectangle DesktopBounds
			{
				get {return _desktopBounds;}
				set {_desktopBounds = value;}
			}

			public StringCollection RecentFileList
			{
				get {return _recentFileList;}
				set {_recentFileList = value;}
			}
			#endregion // properties

			/// <summary>
			/// Keeps the user, password and domain as separate fields so that they can be stored,
			/// and rebuilds a NetworkCredential from them on read. Because the password is not
			/// stored, a credential read after a restart has a null password.
			/// </summary>
			[Serializable()]
			public class NetworkCredentialInfo
			{
				private string _user;
				// The proxy password is kept for the session only, never written to the settings file.
				[NonSerialized]
				private string _password;
				private string _domain;
				private Uri _uri;

				public NetworkCredential NetworkCredential
				{
					get 
					{
						// A new NetworkCredential is built on every read from the stored fields.
						// The fields may be null when no credential has been set.
						return new NetworkCredential(_user, _password, _domain);
					}
					set
					{
						// Assigning null is ignored, so the previously stored credential is kept.
						if (value == null)
							return;

						_user = value.UserName;
						_password = value.Password;
						_domain = value.Domain;
					}
				}

				public string Username
				{
					get {return _user;}
					set {_user = value;}
				}

				public string Password
				{
					get {return _password;}
					set {_password = value;}
				}

				public string Domain
				{
					get {return _domain;}
					set {_domain = value;}
				}

				public Uri Uri
				{
					get {return _uri;}
					set {_uri = value;}
				}
			}
		}
		#endregion
	}
}
