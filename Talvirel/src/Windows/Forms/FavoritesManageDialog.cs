/*
 * Shows the favorites outline in an editable tree and lets the user add top-level folders, rename
 * or delete items, and read the selected item's text. The document is handed to the constructor
 * and loaded into the tree when the form loads. The Create Folder, Rename and Delete buttons each
 * forward to the tree's folder, label-edit or delete operation. Selecting a node updates the
 * description panel. The Close button carries an OK result and needs no handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Talvirel.Xml;

namespace Talvirel.Windows.Forms {
	/// <summary>
	/// Lets the user create, rename and delete favorites folders and shows the selected item's
	/// details; edits go straight into the document passed in.
	/// </summary>
	public class FavoritesManageDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Button _btCreateFolder;
		private System.Windows.Forms.Button _btRename;
		private System.Windows.Forms.Button _btMoveToFolder;
		private System.Windows.Forms.Button _btDelete;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _btClose;
		private TreeViewOpmlDocument _tvFavorites;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Held from construction until OnLoad, which is when the tree first reads it.
		/// </summary>
		private OpmlDocument _opmlDocument;
		private System.Windows.Forms.Label _labelDescription;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FavoritesManageDialog( OpmlDocument opmlDocument ) {
			InitializeComponent();
			this._opmlDocument = opmlDocument;
		}

		protected override void OnLoad( EventArgs e ) {
			base.OnLoad (e);
			// The tree is filled in OnLoad, so it reflects the document's state at the moment the
			// dialog is shown, not when it is built.
			this._tvFavorites.Populate( _opmlDocument );
		}

		private void OnRename_Click( object sender, EventArgs e ) {
			// With nothing selected, the click is ignored.
			if ( this._tvFavorites.SelectedNode != null ) {
				// Renaming uses the tree's label edit, which only works because LabelEdit is set
				// on the tree.
				this._tvFavorites.SelectedNode.BeginEdit();
			}
		}

		private void OnCreateFolder_Click( object sender, EventArgs e ) {
			OpmlOutline opmlOutlineFolder = new OpmlOutline();
			opmlOutlineFolder.Text = "New Folder";
			// Passing a null parent creates the folder at the top level, whatever node is
			// selected, then opens its label for editing at once.
			this._tvFavorites.CreateNewFolder( null, opmlOutlineFolder ).BeginEdit ();
		}

		private void OnDelete_Click( object sender, EventArgs e ) {
			// When nothing is selected, or the selected node is not a TreeNodeOpmlOutline,
			// DeleteNode receives null.
			this._tvFavorites.DeleteNode( this._tvFavorites.SelectedNode as TreeNodeOpmlOutline );
		}

		private void _tvFavorites_AfterSelect( object sender, TreeViewEventArgs e ) {
			TreeNodeOpmlOutline treeNodeOpmlOutline = e.Node as TreeNodeOpmlOutline;
			// Nodes without an outline item leave the previous description showing instead of
			// clearing it.
			if ( treeNodeOpmlOutline == null || treeNodeOpmlOutline.OpmlOutlineItem == null ) {
				return;
			}
			// The panel shows whatever the outline item's ToString returns.
			this._labelDescription.Text = treeNodeOpmlOutline.OpmlOutlineItem.ToString();
		}

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if ( this.components != null ) {
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Close carries DialogResult OK and is the accept button, so Enter or a click ends the
		/// dialog with OK without any handler.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._btCreateFolder = new System.Windows.Forms.Button();
			this._btRename = new System.Windows.Forms.Button();
			this._btMoveToFolder = new System.Windows.Forms.Button();
			this._btDelete = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._btClose = new System.Windows.Forms.Button();
			this._tvFavorites = new Talvirel.Windows.Forms.TreeViewOpmlDocument(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._labelDescription = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			this._btCreateFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btCreateFolder.Location = new System.Drawing.Point(16, 80);
			this._btCreateFolder.Name = "_btCreateFolder";
			this._btCreateFolder.Size = new System.Drawing.Size(96, 23);
			this._btCreateFolder.TabIndex = 0;
			this._btCreateFolder.Text = "&Create Folder";
			this._btCreateFolder.Click += new System.EventHandler(this.OnCreateFolder_Click);
			this._btRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btRename.Location = new System.Drawing.Point(120, 80);
			this._btRename.Name = "_btRename";
			this._btRename.Size = new System.Drawing.Size(96, 23);
			this._btRename.TabIndex = 1;
			this._btRename.Text = "&Rename";
			this._btRename.Click += new System.EventHandler(this.OnRename_Click);
			this._btMoveToFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btMoveToFolder.Location = new System.Drawing.Point(16, 104);
			this._btMoveToFolder.Name = "_btMoveToFolder";
			this._btMoveToFolder.Size = new System.Drawing.Size(96, 23);
			this._btMoveToFolder.TabIndex = 2;
			this._btMoveToFolder.Text = "&Move to folder";
			this._btDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btDelete.Location = new System.Drawing.Point(120, 104);
			this._btDelete.Name = "_btDelete";
			this._btDelete.Size = new System.Drawing.Size(96, 23);
			this._btDelete.TabIndex = 3;
			this._btDelete.Text = "&Delete";
			this._btDelete.Click += new System.EventHandler(this.OnDelete_Click);
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 48);
			this.label1.TabIndex = 4;
			this.label1.Text = "To create a new folder, click on the Create Folder button. To rename or delete an item, select the item and click Rename or Delete.";
			this._btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btClose.Location = new System.Drawing.Point(320, 256);
			this._btClose.Name = "_btClose";
			this._btClose.Size = new System.Drawing.Size(96, 23);
			this._btClose.TabIndex = 5;
			this._btClose.Text = "&Close";
			this._tvFavorites.AllowDrop = true;
			this._tvFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._tvFavorites.FullRowSelect = true;
			this._tvFavorites.HideSelection = false;
			this._tvFavorites.HotTracking = true;
			this._tvFavorites.LabelEdit = true;
			this._tvFavorites.Location = new System.Drawing.Point(232, 24);
			this._tvFavorites.Name = "_tvFavorites";
			this._tvFavorites.ShowLines = false;
			this._tvFavorites.ShowPlusMinus = false;
			this._tvFavorites.ShowRootLines = false;
			this._tvFavorites.Size = new System.Drawing.Size(184, 224);
			this._tvFavorites.TabIndex = 6;
			this._tvFavorites.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._tvFavorites_AfterSelect);
			this.groupBox1.Controls.Add(this._labelDescription);
			this.groupBox1.Location = new System.Drawing.Point(16, 136);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 112);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this._labelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this._labelDescription.Location = new System.Drawing.Point(3, 16);
			this._labelDescription.Name = "_labelDescription";
			this._labelDescription.Size = new System.Drawing.Size(194, 93);
			this._labelDescription.TabIndex = 0;
			this.AcceptButton = this._btClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 302);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._tvFavorites);
			this.Controls.Add(this._btClose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btDelete);
			this.Controls.Add(this._btMoveToFolder);
			this.Controls.Add(this._btRename);
			this.Controls.Add(this._btCreateFolder);
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FavoritesManageDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ManageFavorites";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
