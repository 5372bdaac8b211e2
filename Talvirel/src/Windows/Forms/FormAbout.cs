/*
 * Shows the product name and version in a fixed dialog: OnLoad fills the label after the base load
 * runs, and the one OK button is both the accept and the cancel button, so Enter and Esc both
 * close it.
 */
using System;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms
{
	/// <summary>
	/// Shows the product's name and version.
	/// </summary>
	public class FormAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _labelProduct;
		private System.Windows.Forms.Button _pbOK;

		public FormAbout()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_labelProduct.Text = ProductName + "\nVersion " + ProductVersion;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this._labelProduct = new System.Windows.Forms.Label();
			this._pbOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _labelProduct
			// 
			this._labelProduct.Location = new System.Drawing.Point(8, 8);
			this._labelProduct.Name = "_labelProduct";
			this._labelProduct.Size = new System.Drawing.Size(240, 40);
			// 
			// _pbOK
			// 
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.Location = new System.Drawing.Point(173, 56);
			this._pbOK.Name = "_pbOK";
			this._pbOK.TabIndex = 0;
			this._pbOK.Text = "&OK";
			// 
			// FormAbout
			// 
			this.AcceptButton = this._pbOK;
			this.CancelButton = this._pbOK;
			this.ClientSize = new System.Drawing.Size(256, 88);
			this.Controls.Add(this._labelProduct);
			this.Controls.Add(this._pbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
