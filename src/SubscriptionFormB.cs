/*
 * Collects an email, confirmation, password and subscription code on a Windows CE subscription
 * management form, then runs online activation with that code. Load fills the labels from strings
 * looked up by key and prefills the stored email and password. Paint draws the background and
 * builds the image buttons the first time it runs, and their clicks drive submit, cancel, purchase
 * and help. Submit validates and saves the credentials, checks the code, activates and closes with
 * OK on success. Closing then saves the credentials again unless the dialog was cancelled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenroFen.Subscription;
using FenroFen;
using FenroFen.Controls.PocketPC;

namespace FenroFen.PocketPC.Expenses
{
	/// <summary>
	/// Summary description for SubscriptionFormB.
	/// </summary>
	public partial class SubscriptionFormB : System.Windows.Forms.Form
	{
        #region Fields

        /// <summary>
        /// Drawn as the form background in Paint, and also handed to each image button as its
        /// PrBackground.
        /// </summary>
        private const string kBackgroundImage = "background_SubscriptionManagement.jpg";
        /// <summary>
        /// Key passed to OnlineActivationManager.Help when the help button is clicked.
        /// </summary>
        private const string kFormHelp = "Subscription_Management";

        /// <summary>
        /// The designer does not build these four image buttons; they stay null until the first
        /// Paint calls InitializeImageButtons.
        /// </summary>
        private ImageButton imageButtonSubmit;
        private ImageButton imageButtonCancel;
        private ImageButton imageButtonPurchase;
        private ImageButton imageButtonHelp;

        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.TextBox textBoxConfirm;
        private System.Windows.Forms.TextBox textBoxPassword;

        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelConfirm;
        private System.Windows.Forms.Label labelEmail;

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxCode;
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

        private System.Windows.Forms.Label labelMessageB2;
        private System.Windows.Forms.Label labelMessageB3;
        private System.Windows.Forms.Label labelMessageB1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelTitle;

        /// <summary>
        /// This form only ever stores kDefaultButton here: at start, on a successful Submit and on
        /// Cancel. The outcome therefore differs only in DialogResult.
        /// </summary>
        private ButtonsFormB mButtonPressed = ButtonsFormB.kDefaultButton;
        #endregion
        /// <summary>
        /// Gets/sets which button was used to close the form
        /// </summary>
        public ButtonsFormB PrButtonPressed
        {
            get { return mButtonPressed; }
            set { mButtonPressed = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SubscriptionFormB()
		{
			//
			// Required for Windows Form Designer support
			//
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
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelConfirm = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelMessageB2 = new System.Windows.Forms.Label();
            this.labelMessageB3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.labelMessageB1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelTitle.Location = new System.Drawing.Point(5, 2);
            this.labelTitle.Size = new System.Drawing.Size(230, 16);
            this.labelTitle.Text = "Subscription Management";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelTitle.Visible = false;
            // 
            // textBoxCode
            // 
            this.textBoxCode.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
            this.textBoxCode.Location = new System.Drawing.Point(80, 160);
            this.textBoxCode.Size = new System.Drawing.Size(150, 20);
            this.textBoxCode.Text = "";
            this.textBoxCode.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
            this.textBoxEmail.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxEmail.Location = new System.Drawing.Point(80, 45);
            this.textBoxEmail.Size = new System.Drawing.Size(150, 20);
            this.textBoxEmail.Text = "";
            this.textBoxEmail.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // textBoxConfirm
            // 
            this.textBoxConfirm.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
            this.textBoxConfirm.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxConfirm.Location = new System.Drawing.Point(80, 70);
            this.textBoxConfirm.Size = new System.Drawing.Size(150, 20);
            this.textBoxConfirm.Text = "";
            this.textBoxConfirm.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
            this.textBoxPassword.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxPassword.Location = new System.Drawing.Point(80, 95);
            this.textBoxPassword.Size = new System.Drawing.Size(150, 20);
            this.textBoxPassword.Text = "";
            this.textBoxPassword.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // labelPassword
            // 
            this.labelPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelPassword.Location = new System.Drawing.Point(10, 100);
            this.labelPassword.Size = new System.Drawing.Size(60, 15);
            this.labelPassword.Text = "Password:";
            this.labelPassword.Visible = false;
            // 
            // labelConfirm
            // 
            this.labelConfirm.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelConfirm.Location = new System.Drawing.Point(10, 75);
            this.labelConfirm.Size = new System.Drawing.Size(60, 15);
            this.labelConfirm.Text = "Confirm:";
            this.labelConfirm.Visible = false;
            // 
            // labelEmail
            // 
            this.labelEmail.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelEmail.Location = new System.Drawing.Point(10, 50);
            this.labelEmail.Size = new System.Drawing.Size(60, 15);
            this.labelEmail.Text = "Email:";
            this.labelEmail.Visible = false;
            // 
            // labelMessageB2
            // 
            this.labelMessageB2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageB2.Location = new System.Drawing.Point(10, 185);
            this.labelMessageB2.Size = new System.Drawing.Size(220, 65);
            this.labelMessageB2.Visible = false;
            // 
            // labelMessageB3
            // 
            this.labelMessageB3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageB3.Location = new System.Drawing.Point(10, 125);
            this.labelMessageB3.Size = new System.Drawing.Size(220, 30);
            this.labelMessageB3.Visible = false;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.label2.Location = new System.Drawing.Point(10, 165);
            this.label2.Size = new System.Drawing.Size(60, 15);
            this.label2.Text = "Code:";
            this.label2.Visible = false;
            // 
            // labelMessageB1
            // 
            this.labelMessageB1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelMessageB1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageB1.Location = new System.Drawing.Point(60, 25);
            this.labelMessageB1.Size = new System.Drawing.Size(170, 15);
            this.labelMessageB1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelMessageB1.Visible = false;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.label3.Location = new System.Drawing.Point(10, 25);
            this.label3.Size = new System.Drawing.Size(55, 20);
            this.label3.Text = "Status:";
            this.label3.Visible = false;
            // 
            // SubscriptionFormB
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelMessageB3);
            this.Controls.Add(this.textBoxCode);
            this.Controls.Add(this.textBoxEmail);
            this.Controls.Add(this.textBoxConfirm);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelMessageB1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelConfirm);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.labelMessageB2);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SubscriptionFormB_Closing);
            this.Load += new System.EventHandler(this.SubscriptionFormB_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SubscriptionFormB_Paint);
        }
        #endregion

        private void SubscriptionFormB_Load(object sender, EventArgs e)
        {
            // The title comes from FormManager's strings and the other texts from
            // OnlineActivationManager's.
            Text = FormManager.GetString("strTitle");
            // The status line names the subscription status that PrStatus stands for.
            labelMessageB1.Text = OnlineActivationManager.GetString("strStatus" + OnlineActivationManager.GetManager().PrStatus);
            labelMessageB2.Text = OnlineActivationManager.GetString("strMessageB2");
            labelMessageB3.Text = OnlineActivationManager.GetString("strMessageB3");
            // The stored email and password are prefilled, but textBoxConfirm starts empty and is
            // passed as typed to ValidateAndSaveEmailPassword.
            textBoxEmail.Text = OnlineActivationManager.GetEmail();
            textBoxPassword.Text = OnlineActivationManager.GetPassword();
        }

        private void SubscriptionFormB_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kBackgroundImage), ClientRectangle);
            // labelTitle is hidden in the designer and is passed here to PaintTitle with the
            // shadow colour.
            FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);
            FormManager.PaintTransparent(this, e.Graphics);
            // Paint runs on every repaint, so the button setup relies on its own guard to build
            // the buttons only once.
            InitializeImageButtons();
        }


        private void SubscriptionFormB_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close not marked Cancel saves the credentials again, with true as the last
            // argument. That includes the DialogResult = OK set by a successful Submit. The result
            // is ignored, and this handler never cancels the close.
            if (DialogResult != DialogResult.Cancel)
            {
                OnlineActivationManager.ValidateAndSaveEmailPassword(textBoxEmail.Text, textBoxConfirm.Text, textBoxPassword.Text, true);
            }
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            // Here the last argument is false, unlike in Closing. If validation fails, nothing
            // else happens and the form stays open.
            if (OnlineActivationManager.ValidateAndSaveEmailPassword(textBoxEmail.Text, textBoxConfirm.Text, textBoxPassword.Text, false))
            {
                string code = textBoxCode.Text;
                // The typed code is replaced by what ValidateSubscriptionCode returns, and that
                // value is used for both the validity check and activation.
                code = OnlineActivationManager.ValidateSubscriptionCode(code);
                if (!OnlineActivationManager.IsSubscriptionCodeValid(code))
                {
                    // An invalid code shows an alert and returns before the cursor changes or
                    // activation is attempted.
                    OnlineActivationManager.ShowAlert("strWrongeActivationCode");
                    return;
                }

                // The wait cursor covers only the synchronous HandleOnlineActivation call, which
                // gets the code and an empty second argument.
                Cursor.Current = Cursors.WaitCursor;
                OnlineActivationManager om = OnlineActivationManager.GetManager();
                bool result = om.HandleOnlineActivation(code, "");
                Cursor.Current = Cursors.Default;
                // Subscription messages are shown whether or not activation succeeded. Only
                // success sets OK, which closes the modal dialog and then runs Closing.
                OnlineActivationUI.ShowSubscriptionMessages();
                if (result)
                {
                    PrButtonPressed = ButtonsFormB.kDefaultButton;
                    DialogResult = DialogResult.OK;
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            PrButtonPressed = ButtonsFormB.kDefaultButton;
            // Setting Cancel closes the dialog and makes Closing skip the credential save.
            DialogResult = DialogResult.Cancel;
        }

        private void buttonPurchase_Click(object sender, EventArgs e)
        {
            // Purchase only shows an alert; the form stays open.
            OnlineActivationManager.ShowAlert("strPurchase");
        }

        private void textBox_GotFocus(object sender, EventArgs e)
        {
            // When any of the four text boxes gains focus, the soft input panel is enabled so the
            // user can type on the device.
            inputPanel1.Enabled = true;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            OnlineActivationManager.Help(kFormHelp);
        }

        #region Image Buttons Related

        private void InitializeImageButtons()
        {
            // All four buttons are created together, so a non-null Submit button means the rest
            // already exist and later Paint calls return here.
            if (imageButtonSubmit != null)
            {
                return;
            }

            // One background image is loaded and shared by every button as PrBackground.
            Image background = FormManager.GetImage(kBackgroundImage);

            imageButtonSubmit = new ImageButton();
            // The action buttons sit in a row at y = 244 with height 22, ending at 266 inside the
            // 268-pixel-high client area. The small help button goes at the top right instead,
            // ending at x = 231 of 240.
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

            imageButtonPurchase = new ImageButton();
            imageButtonPurchase.Location = new Point(154, 244);
            imageButtonPurchase.Size = new Size(75, 22);
            Controls.Add(imageButtonPurchase);
            imageButtonPurchase.Click += new EventHandler(buttonPurchase_Click);
            imageButtonPurchase.Image = FormManager.GetImage("button_Purchase_Normal.gif");
            imageButtonPurchase.PrPressedImage = FormManager.GetImage("button_Purchase_Pressed.gif");
            imageButtonPurchase.PrBackground = background;

            imageButtonHelp = new ImageButton();
            imageButtonHelp.Location = new Point(215, 3);
            imageButtonHelp.Size = new Size(16, 15);
            Controls.Add(imageButtonHelp);
            imageButtonHelp.Click += new EventHandler(buttonHelp_Click);
            imageButtonHelp.Image = FormManager.GetImage("button_help_small_normal.gif");
            imageButtonHelp.PrPressedImage = FormManager.GetImage("button_help_small_pressed.gif");
            imageButtonHelp.PrBackground = background;
        }

        #endregion

    }
}
