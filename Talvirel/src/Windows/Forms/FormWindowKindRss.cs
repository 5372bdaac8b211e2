/*
 * Child window that shows an RSS channel in two tabs. The Design tab shows a property grid over
 * the RssChannel and a log of property changes, and the Preview tab lists the channel's items.
 * LoadChannel and NewChannel replace _rssChannel and subscribe to its PropertyChanged, and
 * CloseChannel clears it. Each change logs an entry, sets Dirty and flags Preview to be rebuilt
 * the next time it is selected. OnLoad adds one View menu entry per tab, and the tab handler keeps
 * the checked entry in step with the selected tab.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Talvirel.Xml;
using NJFLib.Controls;

namespace Talvirel.Windows.Forms
{
	public class FormWindowKindRss : System.Windows.Forms.Form, IChildWindow
	{
		#region Embedded classes
		/// <summary>
		/// Serializable holder for window bounds, recent file names and proxy credentials; the
		/// constructor creates the list and the proxy settings so that neither starts out null.
		/// </summary>
		[Serializable()]
		public class RssGeneratorFormSettings
		{
			private Rectangle _desktopBounds;
			private StringCollection _recentFileList;
			private NetworkCredentialInfo _proxySettings;

			/// <summary>
			/// Keeps the credential parts as plain strings next to a Uri; NetworkCredential
			/// converts them to and from the framework type.
			/// </summary>
			[Serializable()]
			public class NetworkCredentialInfo 
			{
				private string _user;
				private string _password;
				private string _domain;
				private Uri _uri;

				public NetworkCredential NetworkCredential
				{
					get
					{
						// A new credential is built on every read, so changes made to the returned
						// object are not stored back.
						return new NetworkCredential(_user, _password, _domain);
					}
					set
					{
						// Null is ignored, and the stored parts are kept.
						if (value == null)
							return;
					
						_user		= value.UserName;
						_password	= value.Password;
						_domain		= value.Domain;
					}
				}

				public string Username
				{
					get 
					{
						return _user;
					}
					set 
					{
						_user = value;
					}
				}

				public string Password
				{
					get 
					{
						return _password;
					}
					set 
					{
						_password = value;
					}
				}

				public string Domain
				{
					get 
					{
						return _domain;
					}
					set 
					{
						_domain = value;
					}
				}

				public Uri Uri
				{
					get 
					{
						return _uri;
					}
					set 
					{
						_uri = value;
					}
				}
			}

			public RssGeneratorFormSettings()
			{
				_recentFileList = new StringCollection();
				ProxySettings = new NetworkCredentialInfo();
			}

			public NetworkCredentialInfo ProxySettings
			{
				get 
				{
					return _proxySettings;
				}
				set 
				{
					_proxySettings = value;
				}
			}

			public Rectangle DesktopBounds
			{
				get 
				{
					return _desktopBounds;
				}
				set 
				{
					_desktopBounds = value;
				}
			}

			public StringCollection RecentFileList
			{
				get 
				{
					return _recentFileList;
				}
				set 
				{
					_recentFileList = value;
				}
			}
		}
		#endregion

		#region Window members
		private System.ComponentModel.IContainer components;
		private RssChannel _rssChannel;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tbTechnical;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ListView _lvFeed;
		private System.Windows.Forms.ListBox _lbChanges;
		private NJFLib.Controls.CollapsibleSplitter splitter1;
		private System.Windows.Forms.MenuItem _mnuFile;
		private System.Windows.Forms.MenuItem _mnuView;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.TabPage _tbPreview;
		private System.Windows.Forms.PropertyGrid _propertyGrid;
		private System.Windows.Forms.MainMenu _mainMenu;
		/// <summary>
		/// View menu item that is currently checked; it stays null until the first tab change.
		/// </summary>
		private System.Windows.Forms.MenuItem _lastSelectedView;
		/// <summary>
		/// Passed to every RssChannel that is built from a location.
		/// </summary>
		private WebProxy _webProxy;

		public event PropertyChangedEventHandler PropertyChanged;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Create views menu...
			for (int i = _tabControl.TabPages.Count - 1; i >= 0 ; i--)
			{
				TabPage tabPage = _tabControl.TabPages[i];

				MenuItem menuItem = new MenuItem(tabPage.Text);

				menuItem.Click += new EventHandler(OnViewMenuItemClick);
				
				// The Tag links each tab to its menu item, and the tab handler casts it back to
				// set the check mark.
				tabPage.Tag = menuItem;

				_mnuView.MenuItems.Add(0, menuItem);
			}
		}
		/// <summary>
		/// Local path of the channel; it is empty for web locations and for new channels.
		/// </summary>
		private string _filename = string.Empty;
		private string _fileDialogFilter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
		/// <summary>
		/// Set by any channel change and cleared once Preview has been rebuilt.
		/// </summary>
		private bool _refreshViews;
		#endregion
		
		#region Constructor
		public FormWindowKindRss()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Text = ProductName;
		}
		#endregion

		#region Load and Save
        private void OpenHyperlink(string url)
        {
            Uri target;
            // Only absolute http or https addresses are handed to the shell; anything else is
            // dropped without a message.
            if (!Uri.TryCreate(url, UriKind.Absolute, out target))
                return;

            if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps)
                return;

            System.Diagnostics.Process.Start(target.AbsoluteUri);
        }

		private void LoadChannel(string location)
		{
			this.Cursor = Cursors.WaitCursor;
			
			try
			{
				Uri uri = new Uri(location);

				// If this or a later step throws, the error is shown below, and _rssChannel keeps
				// the previous channel when the failure happens here.
				_rssChannel = new RssChannel(uri, _webProxy);

				_lbChanges.Items.Clear();

				_rssChannel.PropertyChanged += new PropertyChangedEventHandler(_rssChannel_PropertyChanged);

				_propertyGrid.SelectedObject = _rssChannel;

				PopulateListView();
				
				// A location whose URI has no host, such as a local path like C:\feed.xml, is kept
				// as the filename; web addresses leave it empty.
				_filename = (uri.Host.Length == 0 ? location : string.Empty);

				Text = _rssChannel.ToString();
			}

			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			
			// There is no finally block; the cursor is reset here because the catch lets both
			// paths reach this line.
			this.Cursor = Cursors.Default;
		}

		private void PopulateListView()
		{
			_lvFeed.BeginUpdate();

			_lvFeed.Items.Clear();

			foreach(IRssItem item in _rssChannel.Items)
			{
				ListViewItem lvItem = new ListViewItem(item.Title);

				lvItem.Tag = item;

				lvItem.SubItems.Add(item.Description);
				// Publication dates are shown converted to UTC.
				lvItem.SubItems.Add(item.PubDate.ToUniversalTime().ToString());
				lvItem.SubItems.Add(item.Category);

				_lvFeed.Items.Add(lvItem);
			}

			_lvFeed.EndUpdate();
		}

		private void RefreshView()
		{
			PopulateListView();
		}

		private void NewChannel()
		{
			// Starts an empty channel with the same change subscription and grid binding as
			// LoadChannel.
			_rssChannel = new RssChannel();

			_lbChanges.Items.Clear();

			_rssChannel.PropertyChanged += new PropertyChangedEventHandler(_rssChannel_PropertyChanged);
			
			_propertyGrid.SelectedObject = _rssChannel;

			_filename = string.Empty;
		}

		private delegate void LoadChannelDelegate(string location);

		private void OpenChannelLocal(string filename)
		{
			try
			{
				// Default open...
				if(filename == null)
				{
					OpenFileDialog ofd		= new OpenFileDialog();
					ofd.Filter				= _fileDialogFilter;
					ofd.RestoreDirectory	= true;
					if (ofd.ShowDialog() != DialogResult.OK)
						return;

					_filename = ofd.FileName;
				}

				// Load...
				else
					_filename = filename;

				try
				{
					// The field is set directly rather than through Dirty, so no PropertyChanged
					// is raised.
					_isChannelDirty = false;

					LoadChannel(_filename);
				}
				catch(Exception)
				{}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void CloseChannel()
		{
			_rssChannel = null;
			
			_propertyGrid.SelectedObject = null;
			
			_lvFeed.Items.Clear();
			
			Text			= ProductName;
			
			_isChannelDirty	= false;
		}

		#endregion

		#region Events
		private void _rssChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_refreshViews = true;

			Dirty = true;

			// The newest change goes on top, logged as the sender's type name plus the property,
			// for example "RssChannel - Title".
			_lbChanges.Items.Insert(0, sender.GetType().Name + " - " + e.PropertyName);
		}

		private void _lvFeed_DoubleClick(object sender, EventArgs e)
		{
			// No items in the list...
			if(_lvFeed.SelectedItems.Count == 0)
				return;

			// The Tag holds the item that PopulateListView stored; items that are not an RssItem
			// are ignored.
			RssItem item = _lvFeed.SelectedItems[0].Tag as RssItem;

			// Cast failed...
			if(item == null)
				return;

			if(item.Link == null)
				return;

			OpenHyperlink(item.Link);
		}

		private void _tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Unchecks the previous view's menu item before the new tab's item, reached through
			// its Tag, is checked.
			if (_lastSelectedView != null)
				_lastSelectedView.Checked = false;

			((MenuItem)_tabControl.SelectedTab.Tag).Checked = true;
			
			_lastSelectedView = _tabControl.SelectedTab.Tag as MenuItem;
			
			// Index 0 is Design, so only a switch to Preview rebuilds the list, and only after a
			// channel change.
			if (_tabControl.SelectedIndex > 0 && _refreshViews == true)
			{
				RefreshView();

				_refreshViews = false;
			}
		}

		private void OnViewMenuItemClick(object sender, EventArgs e)
		{
			foreach (TabPage page in _tabControl.TabPages)
			{
				// Tabs are matched to menu items by text, because OnLoad copied each tab's Text
				// into its item.
				if(page.Text == ((MenuItem)sender).Text)
				{
					_tabControl.SelectedTab = page;
					break;
				}
			}
		}
		#endregion
		
		#region Show, Close and Refresh

		void IChildWindow.Close()
		{
			Close();
		}

		void IChildWindow.Refresh()
		{
			RefreshView();
		}


		string IChildWindow.Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				_filename = value;
			}
		}

		string IChildWindow.XsltStyleSheet
		{
			get
			{
				return "Talvirel.Xml.Editors.gotdotnet.xslt";
			}
		}

		public override string Text
		{
			get 
			{
				// Reads never return the stored caption: they give the channel title when it is
				// non-empty, and the fixed fallback otherwise, while the setter writes the real
				// caption.
				if(_rssChannel != null && _rssChannel.Title != null && _rssChannel.Title.Length > 0)
					return _rssChannel.Title;
                
				return "Rss Document";
			}
			set 
			{
				base.Text = value;
			}
		}

		void IChildWindow.Show()
		{
			base.Show();
		}

		public void Open(Uri uri)
		{
			if(uri != null)
			{
				LoadChannel(uri.AbsoluteUri);
				return;
			}

			NewChannel();
		}
		#endregion

		#region Dirty
		private bool _isChannelDirty;

		public bool Dirty 
		{
			get
			{
				return _isChannelDirty;
			}
			set
			{
				_isChannelDirty = value;
				
				// PropertyChanged is raised with an empty name on every set, even when the value
				// stays the same.
				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
			}
		}
		#endregion

		IPersistentManager IChildWindow.Object
		{
			get
			{
				return _rssChannel;
			}
		}

		private void _actClose_Update(object sender, System.EventArgs e)
		{
			_isChannelDirty = false;		
		}

		/// <summary>
		/// Clean up any resources being used.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormWindowKindRss));
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tbTechnical = new System.Windows.Forms.TabPage();
			this.splitter1 = new NJFLib.Controls.CollapsibleSplitter();
			this._lbChanges = new System.Windows.Forms.ListBox();
			this._tbPreview = new System.Windows.Forms.TabPage();
			this._lvFeed = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._mnuFile = new System.Windows.Forms.MenuItem();
			this._mnuView = new System.Windows.Forms.MenuItem();
			this._tabControl.SuspendLayout();
			this._tbTechnical.SuspendLayout();
			this._tbPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._imageList.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// _propertyGrid
			// 
			this._propertyGrid.CommandsVisibleIfAvailable = true;
			this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._propertyGrid.LargeButtons = false;
			this._propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this._propertyGrid.Location = new System.Drawing.Point(0, 0);
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.Size = new System.Drawing.Size(496, 320);
			this._propertyGrid.TabIndex = 0;
			this._propertyGrid.Text = "propertyGrid1";
			this._propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this._propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// _tabControl
			// 
			this._tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this._tabControl.Controls.Add(this._tbTechnical);
			this._tabControl.Controls.Add(this._tbPreview);
			this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControl.ImageList = this._imageList;
			this._tabControl.Location = new System.Drawing.Point(0, 0);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.ShowToolTips = true;
			this._tabControl.Size = new System.Drawing.Size(504, 398);
			this._tabControl.TabIndex = 4;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
			// 
			// _tbTechnical
			// 
			this._tbTechnical.Controls.Add(this._propertyGrid);
			this._tbTechnical.Controls.Add(this.splitter1);
			this._tbTechnical.Controls.Add(this._lbChanges);
			this._tbTechnical.ImageIndex = 6;
			this._tbTechnical.Location = new System.Drawing.Point(4, 4);
			this._tbTechnical.Name = "_tbTechnical";
			this._tbTechnical.Size = new System.Drawing.Size(496, 371);
			this._tbTechnical.TabIndex = 1;
			this._tbTechnical.Text = "Design";
			this._tbTechnical.ToolTipText = "Shows the strong typed rss channel";
			// 
			// splitter1
			// 
			this.splitter1.AnimationDelay = 20;
			this.splitter1.AnimationStep = 20;
			this.splitter1.BorderStyle3D = System.Windows.Forms.Border3DStyle.Flat;
			this.splitter1.ControlToHide = this._lbChanges;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.ExpandParentForm = false;
			this.splitter1.Location = new System.Drawing.Point(0, 320);
			this.splitter1.Name = "splitter1";
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			this.splitter1.UseAnimations = true;
			this.splitter1.VisualStyle = NJFLib.Controls.VisualStyles.DoubleDots;
			// 
			// _lbChanges
			// 
			this._lbChanges.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._lbChanges.Location = new System.Drawing.Point(0, 328);
			this._lbChanges.Name = "_lbChanges";
			this._lbChanges.Size = new System.Drawing.Size(496, 43);
			this._lbChanges.TabIndex = 3;
			// 
			// _tbPreview
			// 
			this._tbPreview.Controls.Add(this._lvFeed);
			this._tbPreview.ImageIndex = 7;
			this._tbPreview.Location = new System.Drawing.Point(4, 4);
			this._tbPreview.Name = "_tbPreview";
			this._tbPreview.Size = new System.Drawing.Size(496, 371);
			this._tbPreview.TabIndex = 0;
			this._tbPreview.Text = "Preview";
			this._tbPreview.ToolTipText = "RSS channel items filled into listview";
			// 
			// _lvFeed
			// 
			this._lvFeed.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader2,
																					   this.columnHeader3,
																					   this.columnHeader4});
			this._lvFeed.Dock = System.Windows.Forms.DockStyle.Fill;
			this._lvFeed.FullRowSelect = true;
			this._lvFeed.GridLines = true;
			this._lvFeed.Location = new System.Drawing.Point(0, 0);
			this._lvFeed.MultiSelect = false;
			this._lvFeed.Name = "_lvFeed";
			this._lvFeed.Size = new System.Drawing.Size(496, 371);
			this._lvFeed.TabIndex = 0;
			this._lvFeed.View = System.Windows.Forms.View.Details;
			this._lvFeed.DoubleClick += new System.EventHandler(this._lvFeed_DoubleClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Title";
			this.columnHeader1.Width = 96;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Description";
			this.columnHeader2.Width = 152;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Date";
			this.columnHeader3.Width = 121;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Category";
			this.columnHeader4.Width = 102;
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._mnuFile,
																					  this._mnuView});
			// 
			// _mnuFile
			// 
			this._mnuFile.Index = 0;
			this._mnuFile.MergeType = System.Windows.Forms.MenuMerge.Remove;
			this._mnuFile.Text = "&File";
			// 
			// _mnuView
			// 
			this._mnuView.Index = 1;
			this._mnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this._mnuView.Text = "&View";
			// 
			// FormWindowKindRss
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 398);
			this.Controls.Add(this._tabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this._mainMenu;
			this.Name = "FormWindowKindRss";
			this.Text = "Rss Document";
			this._tabControl.ResumeLayout(false);
			this._tbTechnical.ResumeLayout(false);
			this._tbPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
