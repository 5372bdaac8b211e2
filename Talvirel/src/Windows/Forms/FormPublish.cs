/*
 * Modal dialog that collects a URL, a domain, a user name and a password. It exposes them as a Uri
 * and as a NetworkCredential, both rebuilt from the text boxes on each read. OK stays disabled
 * until the URL box holds text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

namespace Talvirel.Windows.Forms
{
	public class FormPublish : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _pbCancel;
		private System.Windows.Forms.Button _pbOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox _textUrl;
		private System.Windows.Forms.TextBox _textDomain;
		private System.Windows.Forms.TextBox _textUser;
		private System.Windows.Forms.TextBox _textPassword;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormPublish()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public Uri Uri
		{
			get
			{
				// The box is parsed on every read, so text that is not a valid absolute URI makes
				// this getter throw instead of returning a value.
				return new Uri(_textUrl.Text);
			}
			set
			{
				// Setting the text raises TextChanged, which enables OK when the string is
				// non-empty.
				_textUrl.Text = value.ToString();
			}
		}

		public NetworkCredential NetworkCredential
		{
			get
			{
				return new NetworkCredential(_textUser.Text, _textPassword.Text, _textDomain.Text);
			}

			set
			{
				// A null credential leaves the three boxes as they were instead of clearing them.
				if (value == null) 
					return;
				
				_textUser.Text = value.UserName;
				_textPassword.Text = value.Password;
				_textDomain.Text = value.Domain;
			}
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
			this._textUrl = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._pbCancel = new System.Windows.Forms.Button();
			this._pbOK = new System.Windows.Forms.Button();
			this._textDomain = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._textUser = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this._textPassword = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _textUrl
			// 
			this._textUrl.Location = new System.Drawing.Point(81, 8);
			this._textUrl.Name = "_textUrl";
			this._textUrl.Size = new System.Drawing.Size(246, 20);
			this._textUrl.TabIndex = 0;
			this._textUrl.Text = "";
			this._textUrl.TextChanged += new System.EventHandler(this._textUrl_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 25);
			this.label1.TabIndex = 16;
			this.label1.Text = "Url:";
			// 
			// _pbCancel
			// 
			this._pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbCancel.Location = new System.Drawing.Point(256, 136);
			this._pbCancel.Name = "_pbCancel";
			this._pbCancel.TabIndex = 5;
			this._pbCancel.Text = "&Cancel";
			// 
			// _pbOK
			// 
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.Enabled = false;
			this._pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbOK.Location = new System.Drawing.Point(176, 136);
			this._pbOK.Name = "_pbOK";
			this._pbOK.TabIndex = 4;
			this._pbOK.Text = "&OK";
			// 
			// _textDomain
			// 
			this._textDomain.Location = new System.Drawing.Point(81, 40);
			this._textDomain.Name = "_textDomain";
			this._textDomain.Size = new System.Drawing.Size(246, 20);
			this._textDomain.TabIndex = 1;
			this._textDomain.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(9, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 25);
			this.label2.TabIndex = 18;
			this.label2.Text = "Domain:";
			// 
			// _textUser
			// 
			this._textUser.Location = new System.Drawing.Point(81, 72);
			this._textUser.Name = "_textUser";
			this._textUser.Size = new System.Drawing.Size(246, 20);
			this._textUser.TabIndex = 2;
			this._textUser.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(9, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 25);
			this.label3.TabIndex = 20;
			this.label3.Text = "User:";
			// 
			// _textPassword
			// 
			this._textPassword.Location = new System.Drawing.Point(81, 104);
			this._textPassword.Name = "_textPassword";
			this._textPassword.PasswordChar = '*';
			this._textPassword.Size = new System.Drawing.Size(246, 20);
			this._textPassword.TabIndex = 3;
			this._textPassword.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(9, 104);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 25);
			this.label4.TabIndex = 22;
			this.label4.Text = "Password:";
			// 
			// FormPublish
			// 
			this.AcceptButton = this._pbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._pbCancel;
			this.ClientSize = new System.Drawing.Size(336, 164);
			this.Controls.Add(this._textPassword);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._textUser);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._textDomain);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._textUrl);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._pbCancel);
			this.Controls.Add(this._pbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPublish";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Publish your channel";
			this.ResumeLayout(false);

		}
		#endregion

		private void _textUrl_TextChanged(object sender, System.EventArgs e)
		{
			// Only the length is checked, so any non-empty text enables OK, whether it is
			// well-formed or not.
			_pbOK.Enabled = _textUrl.Text.Length > 0;
		}
	}
}
