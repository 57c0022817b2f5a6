/*
 * Shows the about dialog: its labels are laid out in InitializeComponent, then Load fills in the
 * title and edition/version text from FormManager and Paint draws the logo; OK ends the modal
 * dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using FenroFen.Subscription;
using FenroFen.Expense.BusinessLogic;

namespace FenroFen.PocketPC.Expenses
{
	public class FormAbout : Form
	{
		#region Data members

		private System.Windows.Forms.Label labelAppName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button button1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel7;

		#endregion

		public FormAbout()
		{
			// MenuAbout overwrites this with the parent's title after construction.
			Text = FormManager.GetString("strTitle");
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelAppName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label5 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.inputPanel7 = new Microsoft.WindowsCE.Forms.InputPanel();
			// 
			// labelAppName
			// 
			this.labelAppName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelAppName.Location = new System.Drawing.Point(15, 85);
			this.labelAppName.Size = new System.Drawing.Size(210, 20);
			this.labelAppName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(5, 110);
			this.label1.Size = new System.Drawing.Size(230, 15);
			this.label1.Text = "Copyright © 1998-2005, FenroFen Ltd.";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(5, 130);
			this.label2.Size = new System.Drawing.Size(215, 15);
			this.label2.Text = "All rights reserved.";
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(5, 150);
			this.labelVersion.Size = new System.Drawing.Size(230, 20);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(5, 195);
			this.label4.Size = new System.Drawing.Size(215, 15);
			this.label4.Text = "Visit us at: www.vendor.example";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(5, 215);
			this.label5.Size = new System.Drawing.Size(225, 15);
			this.label5.Text = "Support: www.vendor.example/support";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(5, 240);
			this.button1.Size = new System.Drawing.Size(35, 20);
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// FormAbout
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelAppName);
			this.Menu = this.mainMenu1;
			this.Load += new System.EventHandler(this.FormAbout_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormAbout_Paint);
		}
		#endregion

		private void FormAbout_Load(object sender, System.EventArgs e)
		{
			inputPanel7.Enabled = false;

			labelAppName.Text = FormManager.GetString("strTitle");
			// Tags the current foreground window with ID 123, which
			// FormManager.IsApplicationWindow checks to recognise this application's window.
			FormManager.SetWindowLong();

			labelVersion.Text = string.Format("{0} ({1})", FormManager.GetString("strEdition"), FormManager.GetVersion());
		}

		private void FormAbout_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Image img = FormManager.GetImage("logo.jpg");
			// GetImage caches bitmaps, so repaints reuse the same logo; null skips drawing.
			if (img != null)
			{
				// Draws the logo at native size with its top-left corner at (10,5), above
				// labelAppName at y=85.
				e.Graphics.DrawImage(img,
					new Rectangle(10, 5, img.Width, img.Height),
					new Rectangle(0, 0, img.Width, img.Height),
					GraphicsUnit.Pixel);
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog; MenuAbout then disposes it and brings
			// the parent window forward by title.
			this.DialogResult = DialogResult.OK;
		}
	}
}
