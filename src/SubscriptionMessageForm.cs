/*
 * Shows one subscription message passed to the constructor, with a checkbox the user clears to
 * have the message shown again. The text goes into the label on Load, and PrShowAgain is set only
 * when the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenroFen.Controls.PocketPC;
using FenroFen.Subscription;

namespace FenroFen.PocketPC.Expenses
{
    /// <summary>
    /// Summary description for SubscriptionMessageForm.
    /// </summary>
    public class SubscriptionMessageForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.CheckBox checkBoxDontShowAgain;

        private string mMessage;
        public bool PrShowAgain { get { return mShowAgain; } }
        /// <summary>
        /// Stays false until Closing runs, so reading PrShowAgain before the form closes gives
        /// false.
        /// </summary>
        private bool mShowAgain = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public SubscriptionMessageForm(string message)
        {
            // Kept until Load, where it becomes the label text.
            mMessage = message;
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxDontShowAgain = new System.Windows.Forms.CheckBox();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelMessage = new System.Windows.Forms.Label();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.label1.Location = new System.Drawing.Point(10, 5);
            this.label1.Size = new System.Drawing.Size(210, 20);
            this.label1.Text = "Subscription Message:";
            // 
            // checkBoxDontShowAgain
            // 
            this.checkBoxDontShowAgain.Checked = true;
            this.checkBoxDontShowAgain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDontShowAgain.Location = new System.Drawing.Point(10, 240);
            this.checkBoxDontShowAgain.Size = new System.Drawing.Size(210, 20);
            this.checkBoxDontShowAgain.Text = "Don\'t show this message again";
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(10, 30);
            this.labelMessage.Size = new System.Drawing.Size(220, 190);
            // 
            // SubscriptionMessageForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.checkBoxDontShowAgain);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Text = "SubscriptionMessageForm";
            this.Load += new System.EventHandler(this.SubscriptionMessageForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SubscriptionMessageForm_Closing);

        }
        #endregion
        
        #region Event Handlers

        private void SubscriptionMessageForm_Load(object sender, System.EventArgs e)
        {
            labelMessage.Text = mMessage;
        }

        private void SubscriptionMessageForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The box starts checked, so closing without touching it gives PrShowAgain false, and
            // unchecking it gives true.
            mShowAgain = !checkBoxDontShowAgain.Checked;
        }

        #endregion

		
	}
}
