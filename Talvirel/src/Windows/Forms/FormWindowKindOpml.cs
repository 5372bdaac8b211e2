/*
 * MDI child window for an OPML document. Open builds or loads the document, shows it in the
 * property grid and the outline tree, and subscribes so that any change the document relays sets
 * Dirty. Setting Dirty raises the window's own PropertyChanged with an empty name for the host to
 * watch. The caption comes from the head title, with a fixed name as fallback.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Talvirel.Xml;

namespace Talvirel.Windows.Forms
{
	/// <summary>
	/// The OPML document window: the outline tree beside the document's PropertyGrid. Every change
	/// of the document marks it dirty.
	/// </summary>
	public class FormWindowKindOpml : System.Windows.Forms.Form, IChildWindow
	{
		private OpmlDocument _opmlDocument;
		private TreeViewOpmlDocument _tvOutline;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.PropertyGrid _propertyGrid;
		private string _filename = string.Empty;
		private bool _isDocumentDirty;

		public event PropertyChangedEventHandler PropertyChanged;

		public FormWindowKindOpml()
		{
			InitializeComponent();
		}

		public void Open(Uri uri)
		{
			try
			{
				// A null uri gives an empty document. Loading runs inside the constructor, before
				// the handler below is attached, so reading never marks the window dirty. Any
				// failure is shown in a message box and leaves the window open with whatever
				// fields were already set.
				_opmlDocument = (uri == null) ? new OpmlDocument() : new OpmlDocument(uri);
				_opmlDocument.PropertyChanged += new PropertyChangedEventHandler(_opmlDocument_PropertyChanged);
				_propertyGrid.SelectedObject = _opmlDocument;
				_tvOutline.Populate(_opmlDocument);
				Text = _opmlDocument.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void _opmlDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Dirty = true;
		}

		public override string Text
		{
			get
			{
				// The getter never reads base.Text. A null or empty title gives the fixed name,
				// while the setter still passes values on to the base form.
				if (_opmlDocument != null && _opmlDocument.Head.Title != null && _opmlDocument.Head.Title.Length > 0)
					return _opmlDocument.Head.Title;

				return "Opml Document";
			}
			set
			{
				base.Text = value;
			}
		}

		public bool Dirty
		{
			get
			{
				return _isDocumentDirty;
			}
			set
			{
				_isDocumentDirty = value;

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
			}
		}

		string IChildWindow.Filename
		{
			get { return _filename; }
			set { _filename = value; }
		}

		string IChildWindow.XsltStyleSheet
		{
			get { return "Talvirel.Xml.Editors.opml.xslt"; }
		}

		IPersistentManager IChildWindow.Object
		{
			get { return _opmlDocument; }
		}

		void IChildWindow.Refresh()
		{
			if (_opmlDocument != null)
				_tvOutline.Populate(_opmlDocument);
		}

		void IChildWindow.Show()
		{
			base.Show();
		}

		void IChildWindow.Close()
		{
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this._tvOutline = new Talvirel.Windows.Forms.TreeViewOpmlDocument();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// _tvOutline
			// 
			this._tvOutline.AllowDrop = true;
			this._tvOutline.Dock = System.Windows.Forms.DockStyle.Left;
			this._tvOutline.HideSelection = false;
			this._tvOutline.LabelEdit = true;
			this._tvOutline.Name = "_tvOutline";
			this._tvOutline.Size = new System.Drawing.Size(200, 398);
			this._tvOutline.TabIndex = 0;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.TabIndex = 1;
			// 
			// _propertyGrid
			// 
			this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.TabIndex = 2;
			// 
			// FormWindowKindOpml
			// 
			this.ClientSize = new System.Drawing.Size(504, 398);
			this.Controls.Add(this._propertyGrid);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this._tvOutline);
			this.Name = "FormWindowKindOpml";
			this.Text = "Opml Document";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
