/*
 * Collects a name and address for a favorite and, on OK, places the favorite in the outline
 * document passed to InitializeView. InitializeView fills the folder tree from that document, and
 * Favorite can preload an existing entry into the text boxes. The OK handler checks the address,
 * then adds the entry under the selected tree node or at the top of the document body, and writes
 * the typed values into it. OK stays disabled until the name box has text. The check box can be
 * ticked by the user or by an address containing .opml; when ticked, the entry gets an OPML type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Talvirel.Xml;

namespace Talvirel.Windows.Forms {
	/// <summary>
	/// Adds a new favorite or edits the one set through Favorite, placing it in the folder selected
	/// in the tree or at the top of the body.
	/// </summary>
	public class FavoritesAddFavoriteDialog : System.Windows.Forms.Form, IRssFeedDataAdaptorAddFavoriteView {
		/// <summary>
		/// The entry being added or edited. It is null until Favorite is set or OK creates one, and
		/// Favorite returns it after the dialog closes.
		/// </summary>
		private Talvirel.Xml.OpmlOutlineFavorite _opmlOutline;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _textDesc;
		private System.Windows.Forms.TextBox _textUrl;
		private System.Windows.Forms.Button _pbOK;
		private System.Windows.Forms.Button _pbCancel;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Receives the entry when no folder is selected on OK; only InitializeView sets it.
		/// </summary>
		private OpmlDocument _opmlDocument;
		private System.Windows.Forms.Label label3;
		private TreeViewOpmlDocument _tvOutline;
		private System.Windows.Forms.Button _btNewFolder;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.CheckBox _cbXOpml;
		private System.ComponentModel.IContainer components;

		public FavoritesAddFavoriteDialog() {

			InitializeComponent();
			// Size limits come from the designer size: it can shrink no smaller than that and grow
			// to five times it, e.g. 416 wide allows up to 2080.
			this.MaximumSize = new Size( this.Width * 5, this.Height * 5 );
			this.MinimumSize = new Size( this.Width, this.Height );
		}

		public OpmlOutlineFavorite Favorite {
			get {
				return this._opmlOutline;
			}
			set {
				this._opmlOutline = value;
				// Throws if set to null; assign a null favorite by leaving it unset instead.
				this._textDesc.Text = this._opmlOutline.Text;
				this._textUrl.Text = this._opmlOutline.XmlUrl;
			}
		}

		protected override void OnLoad( EventArgs e ) {
			base.OnLoad (e);
			// The designer text of label4 carries a {0} placeholder, replaced here with the
			// application's product name once the form loads.
			this.label4.Text = String.Format( this.label4.Text, this.ProductName );
		}

		private void _btNewFolder_Click( object sender, EventArgs e ) {
			using ( FavoritesNewFolderDialog newFolderDialog = new FavoritesNewFolderDialog() ) {
				if ( newFolderDialog.ShowDialog() != DialogResult.OK) {
					return;
				}
				OpmlOutline opmlOutline = new OpmlOutline();
				opmlOutline.Text = newFolderDialog.Title;
				// With nothing selected, a null parent is passed, so the folder goes at the top level.
				TreeNodeOpmlOutline treeNodeOpmlOutline = this._tvOutline.CreateNewFolder( this._tvOutline.SelectedNode as TreeNodeOpmlOutline, opmlOutline );
				// The new folder is scrolled into view and selected, so a favorite saved right
				// after it goes into that folder.
				treeNodeOpmlOutline.EnsureVisible();
				this._tvOutline.SelectedNode = treeNodeOpmlOutline;
			}
		}

		private void OnDescTextChanged( object sender, EventArgs e ) {
			// OK is enabled only while the name is non-empty; the address is not checked until OK
			// is clicked.
			this._pbOK.Enabled = ( this._textDesc.Text.Length > 0 );
		}

		private void _textUrl_TextChanged(object sender, System.EventArgs e) {
			// The check box is only ever set here, never cleared, so removing ".opml" from the
			// address leaves it checked.
			if ( this._textUrl.Text.ToLower().IndexOf( ".opml" ) != -1 ) {
				this._cbXOpml.Checked = true;
			}
		}

		private void OnClick( object sender, System.EventArgs e ) {
			// OK and Cancel share this handler. Cancel skips straight to Close, and its Cancel
			// result comes from the button's own DialogResult setting.
			if ( sender.Equals( this._pbOK ) ) {
				// test if the userinput is valid
				try {
					// The Uri is built only to check the address; a relative or malformed one
					// shows the message beside the field and keeps the dialog open.
					new Uri( this._textUrl.Text );
				} catch ( Exception ex ) {
					this._errorProvider.SetError( this._textUrl, ex.Message );
					// stop the events
					return;
				}
				this.DialogResult = DialogResult.OK;
				
				// An edited favorite is added to the chosen folder again as well, so callers must
				// remove it from its old place if needed.
				if ( this._opmlOutline == null ) {
					this._opmlOutline = new OpmlOutlineFavorite();
				}
				// The type is only set here, never reset, so an edited entry keeps any earlier
				// type when the box is left unticked.
				if ( this._cbXOpml.Checked ) {
					this._opmlOutline.Type = "text/x-opml";
				}

				TreeNodeOpmlOutline selectedFolderNode = this._tvOutline.SelectedNode as TreeNodeOpmlOutline;
				if ( selectedFolderNode != null ) {
					selectedFolderNode.OpmlOutlineItem.Items.Add( this._opmlOutline );
				} else {
					// Requires InitializeView to have run first, or this document is null.
					this._opmlDocument.Body.Items.Add( this._opmlOutline );
				}
				// Name and address are written only on this path, so a rejected address leaves an
				// edited entry's old values in place.
				this._opmlOutline.Text = this._textDesc.Text;
				this._opmlOutline.XmlUrl = this._textUrl.Text;
			}
			this.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The image list was created into components, so disposing the container releases it too.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if ( this.components != null ) {
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// OK starts disabled and is also the accept button, so Enter does nothing until a name has
		/// been typed.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FavoritesAddFavoriteDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._textDesc = new System.Windows.Forms.TextBox();
			this._textUrl = new System.Windows.Forms.TextBox();
			this._pbOK = new System.Windows.Forms.Button();
			this._pbCancel = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider();
			this._tvOutline = new Talvirel.Windows.Forms.TreeViewOpmlDocument(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this._btNewFolder = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._cbXOpml = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(8, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name:";
			this.label2.Location = new System.Drawing.Point(8, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Url:";
			this._textDesc.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._textDesc.Location = new System.Drawing.Point(56, 56);
			this._textDesc.Name = "_textDesc";
			this._textDesc.Size = new System.Drawing.Size(264, 20);
			this._textDesc.TabIndex = 0;
			this._textDesc.Text = "";
			this._textDesc.TextChanged += new System.EventHandler(this.OnDescTextChanged);
			this._textUrl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._textUrl.Location = new System.Drawing.Point(56, 88);
			this._textUrl.Name = "_textUrl";
			this._textUrl.Size = new System.Drawing.Size(264, 20);
			this._textUrl.TabIndex = 1;
			this._textUrl.Text = "";
			this._textUrl.TextChanged += new System.EventHandler(this._textUrl_TextChanged);
			this._pbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._pbOK.Enabled = false;
			this._pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbOK.Location = new System.Drawing.Point(336, 16);
			this._pbOK.Name = "_pbOK";
			this._pbOK.TabIndex = 2;
			this._pbOK.Text = "&OK";
			this._pbOK.Click += new System.EventHandler(this.OnClick);
			this._pbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbCancel.Location = new System.Drawing.Point(336, 48);
			this._pbCancel.Name = "_pbCancel";
			this._pbCancel.TabIndex = 3;
			this._pbCancel.Text = "&Cancel";
			this._pbCancel.Click += new System.EventHandler(this.OnClick);
			this._errorProvider.ContainerControl = this;
			this._tvOutline.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._tvOutline.HideSelection = false;
			this._tvOutline.Location = new System.Drawing.Point(70, 144);
			this._tvOutline.Name = "_tvOutline";
			this._tvOutline.ShowLines = false;
			this._tvOutline.ShowRootLines = false;
			this._tvOutline.Size = new System.Drawing.Size(246, 152);
			this._tvOutline.TabIndex = 4;
			this.label3.Location = new System.Drawing.Point(8, 136);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 7;
			this.label3.Text = "Create in:";
			this._btNewFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._btNewFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btNewFolder.Location = new System.Drawing.Point(336, 136);
			this._btNewFolder.Name = "_btNewFolder";
			this._btNewFolder.TabIndex = 5;
			this._btNewFolder.Text = "&New Folder";
			this._btNewFolder.Click += new System.EventHandler(this._btNewFolder_Click);
			this.label4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label4.ImageIndex = 0;
			this.label4.ImageList = this._imageList;
			this.label4.Location = new System.Drawing.Point(8, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(304, 32);
			this.label4.TabIndex = 8;
			this.label4.Text = "{0} will add this page to your Favorites list.";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._imageList.ImageSize = new System.Drawing.Size(36, 36);
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			this._cbXOpml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._cbXOpml.Location = new System.Drawing.Point(56, 112);
			this._cbXOpml.Name = "_cbXOpml";
			this._cbXOpml.Size = new System.Drawing.Size(256, 24);
			this._cbXOpml.TabIndex = 9;
			this._cbXOpml.Text = "Favorite item is a opml file, add reference";
			this.AcceptButton = this._pbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._pbCancel;
			this.ClientSize = new System.Drawing.Size(416, 302);
			this.Controls.Add(this._cbXOpml);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._btNewFolder);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._tvOutline);
			this.Controls.Add(this._pbCancel);
			this.Controls.Add(this._pbOK);
			this.Controls.Add(this._textUrl);
			this.Controls.Add(this._textDesc);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FavoritesAddFavoriteDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit favorite";
			this.ResumeLayout(false);
		}
		#endregion

		#region IRssFeedDataAdaptorAddFavoriteView Members

		/// <summary>
		/// Must be called before the dialog is shown, since OK adds to this document.
		/// </summary>
		public void InitializeView( OpmlDocumentFavorites favorites ) {
			this._opmlDocument = favorites;
			// The tree is filled here rather than in OnLoad, so it shows the document as it is
			// when the view is initialized.
			this._tvOutline.Populate( this._opmlDocument );
		}
		#endregion
	}
}
