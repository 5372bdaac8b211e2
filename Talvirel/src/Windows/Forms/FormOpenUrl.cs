/*
 * Asks for an address and a WindowKind, and the caller reads Uri and WindowKind after the dialog
 * closes with OK. The combo box lists the enum's names, and OK stays disabled while the address
 * box is empty. The text is only checked as a URI when Uri is read.
 */
using System;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms
{
	/// <summary>
	/// Asks for the address of a document on the web and the kind of window to open it in.
	/// </summary>
	public class FormOpenUrl : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _textUrl;
		private System.Windows.Forms.ComboBox _cbKind;
		private System.Windows.Forms.Button _pbOK;
		private System.Windows.Forms.Button _pbCancel;

		public FormOpenUrl()
		{
			InitializeComponent();

			_cbKind.Items.AddRange(Enum.GetNames(typeof(WindowKind)));
			_cbKind.SelectedIndex = 0;
		}

		/// <summary>
		/// Throws UriFormatException when the text is not an absolute URI.
		/// </summary>
		public Uri Uri
		{
			get
			{
				return new Uri(_textUrl.Text);
			}
		}

		public WindowKind WindowKind
		{
			get
			{
				// The list is a drop-down list filled with exactly the enum's names, so Parse gets
				// a valid name. Selecting index 0 in the constructor keeps SelectedItem from being
				// null.
				return (WindowKind)Enum.Parse(typeof(WindowKind), (string)_cbKind.SelectedItem);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._textUrl = new System.Windows.Forms.TextBox();
			this._cbKind = new System.Windows.Forms.ComboBox();
			this._pbOK = new System.Windows.Forms.Button();
			this._pbCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(64, 25);
			this.label1.Text = "Url:";
			// 
			// _textUrl
			// 
			this._textUrl.Location = new System.Drawing.Point(81, 8);
			this._textUrl.Name = "_textUrl";
			this._textUrl.Size = new System.Drawing.Size(246, 20);
			this._textUrl.TabIndex = 0;
			this._textUrl.TextChanged += new System.EventHandler(this._textUrl_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Size = new System.Drawing.Size(64, 25);
			this.label2.Text = "Kind:";
			// 
			// _cbKind
			// 
			this._cbKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbKind.Location = new System.Drawing.Point(81, 40);
			this._cbKind.Name = "_cbKind";
			this._cbKind.Size = new System.Drawing.Size(246, 21);
			this._cbKind.TabIndex = 1;
			// 
			// _pbOK
			// 
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.Enabled = false;
			this._pbOK.Location = new System.Drawing.Point(176, 72);
			this._pbOK.Name = "_pbOK";
			this._pbOK.TabIndex = 2;
			this._pbOK.Text = "&OK";
			// 
			// _pbCancel
			// 
			this._pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._pbCancel.Location = new System.Drawing.Point(256, 72);
			this._pbCancel.Name = "_pbCancel";
			this._pbCancel.TabIndex = 3;
			this._pbCancel.Text = "&Cancel";
			// 
			// FormOpenUrl
			// 
			this.AcceptButton = this._pbOK;
			this.CancelButton = this._pbCancel;
			this.ClientSize = new System.Drawing.Size(336, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this._textUrl, this.label2, this._cbKind, this._pbOK, this._pbCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOpenUrl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Open file from web";
			this.ResumeLayout(false);
		}
		#endregion

		private void _textUrl_TextChanged(object sender, System.EventArgs e)
		{
			_pbOK.Enabled = _textUrl.Text.Length > 0;
		}
	}
}
