/*
 * Asks for an email, confirmation and password and, on Submit, runs online activation with no code
 * before letting the form close. Load prefills the stored values, and Paint draws the background
 * and builds the Submit, Cancel and Help image buttons on its first run. The buttons only record
 * PrButtonPressed and start the close. The Closing handler reads that field to decide whether to
 * validate, save and activate, and it cancels the close when either step fails.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using FenroFen.Subscription;
using FenroFen;
using FenroFen.Controls.PocketPC;

namespace FenroFen.PocketPC.Expenses
{
    /// <summary>
    /// Summary description for SubscriptionFormC.
    /// </summary>
    public class SubscriptionFormC : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Used for the painted background and as every image button's PrBackground.
        /// </summary>
        private const string kBackgroundImage = "background_Evaluation.jpg";
        private const string kFormHelp = "SubscriptionManagement";

        private ImageButton imageButtonSubmit;
        private ImageButton imageButtonCancel;
        private ImageButton imageButtonHelp;

        private System.Windows.Forms.Label labelMessageC1;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label labelConfirm;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxConfirm;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

        /// <summary>
        /// Starts as kDefaultButton, so any close not started by Cancel still goes through
        /// validation and activation in Closing.
        /// </summary>
        private ButtonsFormC mButtonPressed = ButtonsFormC.kDefaultButton;
        #endregion

        /// <summary>
        /// Gets/sets which button was used to close the form
        /// </summary>
        public ButtonsFormC PrButtonPressed
        {
            get { return mButtonPressed; }
            set { mButtonPressed = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SubscriptionFormC()
        {
            //
            // Required for Windows Form Designer support
            //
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
            this.labelMessageC1 = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelConfirm = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            // 
            // labelMessageC1
            // 
            this.labelMessageC1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageC1.Location = new System.Drawing.Point(10, 170);
            this.labelMessageC1.Size = new System.Drawing.Size(220, 65);
            this.labelMessageC1.Visible = false;
            // 
            // labelEmail
            // 
            this.labelEmail.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelEmail.Location = new System.Drawing.Point(10, 95);
            this.labelEmail.Size = new System.Drawing.Size(60, 15);
            this.labelEmail.Text = "Email:";
            this.labelEmail.Visible = false;
            // 
            // labelConfirm
            // 
            this.labelConfirm.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelConfirm.Location = new System.Drawing.Point(10, 120);
            this.labelConfirm.Size = new System.Drawing.Size(60, 15);
            this.labelConfirm.Text = "Confirm:";
            this.labelConfirm.Visible = false;
            // 
            // labelPassword
            // 
            this.labelPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelPassword.Location = new System.Drawing.Point(10, 145);
            this.labelPassword.Size = new System.Drawing.Size(60, 15);
            this.labelPassword.Text = "Password:";
            this.labelPassword.Visible = false;
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.Location = new System.Drawing.Point(80, 90);
            this.textBoxEmail.Size = new System.Drawing.Size(150, 20);
            this.textBoxEmail.Text = "";
            this.textBoxEmail.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // textBoxConfirm
            // 
            this.textBoxConfirm.Location = new System.Drawing.Point(80, 115);
            this.textBoxConfirm.Size = new System.Drawing.Size(150, 20);
            this.textBoxConfirm.Text = "";
            this.textBoxConfirm.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(80, 140);
            this.textBoxPassword.Size = new System.Drawing.Size(150, 20);
            this.textBoxPassword.Text = "";
            this.textBoxPassword.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // SubscriptionFormC
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.textBoxEmail);
            this.Controls.Add(this.textBoxConfirm);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelConfirm);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.labelMessageC1);
            this.Menu = this.mainMenu1;
            
            this.Load += new System.EventHandler(this.SubscriptionFormC_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SubscriptionFormC_Closing);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SubscriptionFormC_Paint);

        }
        #endregion

        private void SubscriptionFormC_Load(object sender, EventArgs e)
        {
            Text = FormManager.GetString("strTitle");
            // textBoxConfirm is not prefilled and starts empty.
            labelMessageC1.Text = OnlineActivationManager.GetString("strInputEmailPassword");
            textBoxEmail.Text = OnlineActivationManager.GetEmail();
            textBoxPassword.Text = OnlineActivationManager.GetPassword();
        }

        private void SubscriptionFormC_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kBackgroundImage), ClientRectangle);
            FormManager.PaintTransparent(this, e.Graphics);
            // The buttons are built on the first paint only, as the guard in
            // InitializeImageButtons ensures.
            InitializeImageButtons();
        }

        private void InitializeImageButtons()
        {
            // Paint calls this on every repaint; a non-null Submit button means all three buttons
            // already exist.
            if (imageButtonSubmit != null)
            {
                return;
            }

            Image background = FormManager.GetImage(kBackgroundImage);

            imageButtonSubmit = new ImageButton();
            imageButtonSubmit.Location = new Point(8, 244);
            imageButtonSubmit.Size = new Size(75, 22);
            Controls.Add(imageButtonSubmit);
            imageButtonSubmit.Click += new EventHandler(buttonSubmit_Click);
            imageButtonSubmit.Image = FormManager.GetImage("button_Submit_Normal.gif");
            imageButtonSubmit.PrPressedImage = FormManager.GetImage("button_Submit_Pressed.gif");
            imageButtonSubmit.PrBackground = background;

            imageButtonCancel = new ImageButton();
            imageButtonCancel.Location = new Point(88, 244);
            imageButtonCancel.Size = new Size(60, 22);
            Controls.Add(imageButtonCancel);
            imageButtonCancel.Click += new EventHandler(buttonCancel_Click);
            imageButtonCancel.Image = FormManager.GetImage("button_Cancel_Normal.gif");
            imageButtonCancel.PrPressedImage = FormManager.GetImage("button_Cancel_Pressed.gif");
            imageButtonCancel.PrBackground = background;

            imageButtonHelp = new ImageButton();
            // Here Help is a full-size button in the third slot of the bottom row, next to Submit
            // and Cancel.
            imageButtonHelp.Location = new Point(154, 244);
            imageButtonHelp.Size = new Size(75, 22);
            Controls.Add(imageButtonHelp);
            imageButtonHelp.Click += new EventHandler(buttonHelp_Click);
            imageButtonHelp.Image = FormManager.GetImage("button_Help_Normal.gif");
            imageButtonHelp.PrPressedImage = FormManager.GetImage("button_Help_Pressed.gif");
            imageButtonHelp.PrBackground = background;
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            // Close does not finish here. Closing validates, saves and activates, and may cancel
            // the close, leaving the form open.
            PrButtonPressed = ButtonsFormC.kDefaultButton;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes with DialogResult.OK, so the cancel shows only in PrButtonPressed.
            // Closing checks that value to skip saving and activation.
            PrButtonPressed = ButtonsFormC.kCancelButton;
            DialogResult = DialogResult.OK;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            OnlineActivationManager.Help(kFormHelp);
        }

        private void textBox_GotFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = true;
        }

        private void SubscriptionFormC_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close except one from Cancel validates and saves the fields, with false as the
            // last argument. A failure keeps the form open.
            if (PrButtonPressed != ButtonsFormC.kCancelButton)
            {
                if (!OnlineActivationManager.ValidateAndSaveEmailPassword(textBoxEmail.Text, textBoxConfirm.Text, textBoxPassword.Text, false))
                {
                    e.Cancel = true;
                    return;
                }

                // Activation runs only for kDefaultButton; any other non-cancel value stops after
                // the save.
                if (PrButtonPressed == ButtonsFormC.kDefaultButton)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // An empty code and the "oaextend=1" argument are passed. A false result
                    // cancels the close so the form stays open.
                    if (!OnlineActivationManager.GetManager().HandleOnlineActivation("", "oaextend=1"))
                    {
                        e.Cancel = true;
                    }
                    // The cursor is reset whether or not the close was cancelled.
                    Cursor.Current = Cursors.Default;
                }
            }
        }
	}
}
