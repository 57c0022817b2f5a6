/*
 * Shows a welcome screen with three messages and three image buttons, Activate, Evaluate and
 * Extend, whose texts come from OnlineActivationManager. Each button stores its choice in
 * PrButtonPressed and closes the form with OK, so the caller shows the form modally and then reads
 * PrButtonPressed. The buttons are built on the first activation, while the message texts are set
 * again on every activation. Painting draws the background, the title and the transparent
 * controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace FenroFen.PocketPC.Expenses
{
    public partial class SubscriptionFormA : System.Windows.Forms.Form
    {

        #region UI Definitions
        private FenroFen.Controls.PocketPC.ImageButton imageButtonActivate;
        private FenroFen.Controls.PocketPC.ImageButton imageButtonEvaluate;
        private FenroFen.Controls.PocketPC.ImageButton imageButtonExtend;
        private System.Windows.Forms.Label labelMessageA2;
        private System.Windows.Forms.Label labelMessageA3;
        private System.Windows.Forms.Label labelMessageA4;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelTitle;
        #endregion

        /// <summary>
        /// The background image name is used both for painting and as each button's PrBackground.
        /// </summary>
        private const string kFormBackground = "background_Welcome.jpg";

        /// <summary>
        /// Read by the caller after the form closes; Activate sets it to kDefaultButton, the same
        /// value it starts with.
        /// </summary>
        public ButtonsFormA PrButtonPressed
        {
            get
            { return this.mButtonPressed; }
            set
            { this.mButtonPressed = value; }
        }

        /// <summary>
        /// Starts at kDefaultButton, so a close without any button press reports the same choice as
        /// Activate.
        /// </summary>
        private ButtonsFormA mButtonPressed = ButtonsFormA.kDefaultButton;


        public SubscriptionFormA()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Inflate with -5 shrinks the form by 5 pixels on every side: width and height each
            // drop by 10, and the origin moves 5 right and 5 down.
            Rectangle	r;

            r = this.Bounds;
            r.Inflate(-5, -5);
            this.Bounds = r;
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
            this.labelMessageA2 = new System.Windows.Forms.Label();
            this.labelMessageA3 = new System.Windows.Forms.Label();
            this.labelMessageA4 = new System.Windows.Forms.Label();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelTitle.Location = new System.Drawing.Point(5, 85);
            this.labelTitle.Size = new System.Drawing.Size(230, 16);
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelTitle.Visible = false;
            // 
            // labelMessageA2
            // 
            this.labelMessageA2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageA2.Location = new System.Drawing.Point(5, 105);
            this.labelMessageA2.Size = new System.Drawing.Size(230, 45);
            this.labelMessageA2.Visible = false;
            // 
            // labelMessageA3
            // 
            this.labelMessageA3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageA3.Location = new System.Drawing.Point(5, 150);
            this.labelMessageA3.Size = new System.Drawing.Size(230, 30);
            this.labelMessageA3.Visible = false;
            // 
            // labelMessageA4
            // 
            this.labelMessageA4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelMessageA4.Location = new System.Drawing.Point(5, 180);
            this.labelMessageA4.Size = new System.Drawing.Size(230, 60);
            this.labelMessageA4.Visible = false;
            //
            // SubscriptionFormA
            //
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelMessageA4);
            this.Controls.Add(this.labelMessageA3);
            this.Controls.Add(this.labelMessageA2);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.Load += new System.EventHandler(this.SubscriptionFormA_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SubscriptionFormA_Paint);

        }
        #endregion

        private void SubscriptionFormA_Load(object sender, System.EventArgs e)
        {
            // The title and welcome text are read once here; the message labels are filled later,
            // on activation.
            this.Text = FenroFen.Subscription.OnlineActivationManager.GetString("strTitle");

            this.labelTitle.Text = FenroFen.Subscription.OnlineActivationManager.GetString("strWelcome");
            // Keeps the soft input panel disabled, since the form has no text entry.
            this.inputPanel1.Enabled = false;
        }


        #region Event Handlers
        protected override void OnActivated(System.EventArgs e)
        {
            base.OnActivated(e);

            // OnActivated runs each time the form becomes active, not just once, so the method it
            // calls must tolerate repeated calls.
            this.InitilizeContols();
        }
        private void buttonActivate_Click(object sender, System.EventArgs e)
        {
            this.PrButtonPressed = ButtonsFormA.kDefaultButton;
            // Setting DialogResult closes the modal form; the caller tells the buttons apart only
            // through PrButtonPressed.
            DialogResult = DialogResult.OK;
        }

        private void buttonEvaluate_Click(object sender, System.EventArgs e)
        {
            this.PrButtonPressed = ButtonsFormA.kEvaluateButton;
            DialogResult = DialogResult.OK;
        }

        private void buttonExtend_Click(object sender, System.EventArgs e)
        {
            this.PrButtonPressed = ButtonsFormA.kExtendButton;
            DialogResult = DialogResult.OK;
        }

        private void SubscriptionFormA_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kFormBackground), this.ClientRectangle);
            // labelTitle is hidden and is passed to PaintTitle with the shadow color.
            FormManager.PaintTitle(e.Graphics, this.labelTitle, MainDefines.kShadowColor);
            FormManager.PaintTransparent(this, e.Graphics);

        }

        /// <summary>
        /// Builds the image buttons once and gives the three message labels their text.
        /// </summary>
        private void InitilizeContols()
        {
            // The buttons come first; the label texts are then assigned from strings again on each
            // activation.
            this.InitializeImageButtons();

            this.labelMessageA2.Text = FenroFen.Subscription.OnlineActivationManager.GetString("strMessageA2");
            this.labelMessageA3.Text = FenroFen.Subscription.OnlineActivationManager.GetString("strMessageA3");
            this.labelMessageA4.Text = FenroFen.Subscription.OnlineActivationManager.GetString("strMessageA4");
        }

        private void InitializeImageButtons()
        {
            // imageButtonActivate is created last, so it is non-null only once all three buttons
            // exist, and every later call returns here.
            if (this.imageButtonActivate != null)
            {
                return;
            }

            // One image is shared by all three buttons as their PrBackground.
            System.Drawing.Image background = FormManager.GetImage(SubscriptionFormA.kFormBackground);

            // Evaluate button
            this.imageButtonEvaluate = new FenroFen.Controls.PocketPC.ImageButton();
            // The buttons sit side by side at y 244, each 75 pixels wide with a 4-pixel gap:
            // Activate at x 5, Evaluate at 84 and Extend at 163, ending at 238.
            this.imageButtonEvaluate.Location = new System.Drawing.Point(84, 244);
            this.imageButtonEvaluate.Size = new System.Drawing.Size(75, 22);
            this.Controls.Add(this.imageButtonEvaluate);
            this.imageButtonEvaluate.Click += new System.EventHandler(this.buttonEvaluate_Click);
            this.imageButtonEvaluate.Image = FormManager.GetImage("button_Evaluate_Normal.gif");
            this.imageButtonEvaluate.PrPressedImage = FormManager.GetImage("button_Evaluate_Pressed.gif");
            this.imageButtonEvaluate.PrBackground = background;

            // Extend button
            this.imageButtonExtend = new FenroFen.Controls.PocketPC.ImageButton();
            this.imageButtonExtend.Location = new System.Drawing.Point(163, 244);
            this.imageButtonExtend.Size = new System.Drawing.Size(75, 22);
            this.Controls.Add(this.imageButtonExtend);
            this.imageButtonExtend.Click += new System.EventHandler(this.buttonExtend_Click);
            this.imageButtonExtend.Image = FormManager.GetImage("button_Extend_Normal.gif");
            this.imageButtonExtend.PrPressedImage = FormManager.GetImage("button_Extend_Pressed.gif");
            this.imageButtonExtend.PrBackground = background;

            // Activate button
            this.imageButtonActivate = new FenroFen.Controls.PocketPC.ImageButton();
            this.imageButtonActivate.Location = new System.Drawing.Point(5, 244);
            this.imageButtonActivate.Size = new System.Drawing.Size(75, 22);
            this.Controls.Add(this.imageButtonActivate);
            this.imageButtonActivate.Click += new System.EventHandler(this.buttonActivate_Click);
            this.imageButtonActivate.Image = FormManager.GetImage("button_Activate_Normal.gif");
            this.imageButtonActivate.PrPressedImage = FormManager.GetImage("button_Activate_Pressed.gif");
            this.imageButtonActivate.PrBackground = background;
        }

        #endregion

    }
}
