/*
 * A modal dialog that asks for a folder name. OK stays disabled until the text box holds at least
 * one character, and the intro label gets the product name filled in at load. After the dialog
 * closes, the caller reads the entered name through Title.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms {
	public class FavoritesNewFolderDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Button _pbCancel;
		private System.Windows.Forms.Button _pbOK;
		private System.Windows.Forms.TextBox _textDesc;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FavoritesNewFolderDialog() {

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public String Title {
			get {
				return this._textDesc.Text;
			}
		}

		protected override void OnLoad( EventArgs e ) {
			base.OnLoad (e);
			// label2's designer text carries a {0} placeholder, which this call fills with
			// ProductName.
			this.label2.Text = String.Format( this.label2.Text, this.ProductName );
		}

		private void OnDescTextChanged( object sender, System.EventArgs e ) {
			// This check runs on every edit, so clearing the box disables OK again. Text made only
			// of spaces still counts as non-empty.
			this._pbOK.Enabled = ( this._textDesc.Text.Length > 0 );
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
		private void InitializeComponent() {
			this._pbCancel = new System.Windows.Forms.Button();
			this._pbOK = new System.Windows.Forms.Button();
			this._textDesc = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this._pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbCancel.Location = new System.Drawing.Point(256, 104);
			this._pbCancel.Name = "_pbCancel";
			this._pbCancel.TabIndex = 2;
			this._pbCancel.Text = "&Cancel";
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.Enabled = false;
			this._pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbOK.Location = new System.Drawing.Point(168, 104);
			this._pbOK.Name = "_pbOK";
			this._pbOK.TabIndex = 1;
			this._pbOK.Text = "&OK";
			this._textDesc.Location = new System.Drawing.Point(80, 64);
			this._textDesc.Name = "_textDesc";
			this._textDesc.Size = new System.Drawing.Size(246, 20);
			this._textDesc.TabIndex = 0;
			this._textDesc.Text = "";
			this._textDesc.TextChanged += new System.EventHandler(this.OnDescTextChanged);
			this.label1.Location = new System.Drawing.Point(8, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 25);
			this.label1.TabIndex = 8;
			this.label1.Text = "Name:";
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(328, 32);
			this.label2.TabIndex = 9;
			this.label2.Text = "{0} will create the following folder for you. You can use this folder to organize shortcuts on your Favorite menu.";
			this.AcceptButton = this._pbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._pbCancel;
			this.ClientSize = new System.Drawing.Size(336, 134);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._textDesc);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._pbCancel);
			this.Controls.Add(this._pbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FavoritesNewFolderDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FavouriteUrlEditInputBox";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
