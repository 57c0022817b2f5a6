/*
 * Shows a dialog for picking the home currency. The constructor clones the manager's current home
 * currency into mReferenceCurrency, which callers read and write through PrCurrency. Load fills
 * the combo box. Both a selection change and closing the form copy the chosen
 * CurrencyUI.PrCurrencyList entry back into that field. Closing is blocked while no home currency
 * exists and the user cancels or has nothing selected. The Save and Cancel image buttons are built
 * on the first paint and set DialogResult, which leads into the Closing check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;

namespace FenroFen.PocketPC.Expenses
{
	public class PreferencesForm : BaseForm
	{
        private const string kFormBackground = "background_Preferences.jpg";
        private const string kFormHelp = "Report_Preferences";

		FenroFen.Controls.PocketPC.ImageButton imageButtonSave;
        FenroFen.Controls.PocketPC.ImageButton imageButtonCancel;
        private System.Windows.Forms.ComboBox comboCurrency;
        private System.Windows.Forms.Label label2;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel3;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.Label labelTitle;
        /// <summary>
        /// Working copy of the currency being edited; it stays null when the manager has no home
        /// currency at construction.
        /// </summary>
        CurrencyEntity mReferenceCurrency;
		public CurrencyEntity PrCurrency
		{
			get { return mReferenceCurrency; }
			set { mReferenceCurrency = value; }
        }

		public PreferencesForm()
		{
            if( ExpenseManager.PrHomeCurrency != null )
			{
                // A clone is stored, so PrCurrency never hands out the manager's own object.
                mReferenceCurrency = (CurrencyEntity)ExpenseManager.PrHomeCurrency.Clone();
			}

			// The list box belongs to CurrencyUI and is shared, so it is added here and removed
			// again in Dispose.
			Controls.Add( CurrencyUI.ListBox );
			InitializeComponent();
			comboCurrency.BackColor = MainDefines.kTextBackColor;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The shared list box must be detached before base.Dispose, which disposes the child
			// controls still attached to the form.
			Controls.Remove( CurrencyUI.ListBox );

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
            this.label2 = new System.Windows.Forms.Label();
            this.comboCurrency = new System.Windows.Forms.ComboBox();
            this.inputPanel3 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelTitle.Location = new System.Drawing.Point(10, 2);
            this.labelTitle.Size = new System.Drawing.Size(170, 20);
            this.labelTitle.Text = "Preferences:";
            this.labelTitle.Visible = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(10, 35);
            this.label2.Size = new System.Drawing.Size(105, 20);
            this.label2.Text = "Home Currency:";
            this.label2.Visible = false;
            // 
            // comboCurrency
            // 
            this.comboCurrency.Location = new System.Drawing.Point(120, 35);
            this.comboCurrency.Size = new System.Drawing.Size(55, 21);
            this.comboCurrency.SelectedIndexChanged += new System.EventHandler(this.comboCurrency_SelectedIndexChanged);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.MenuItems.Add(this.menuItem5);
            this.menuItem1.Text = "Tools";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Exit        ";
            this.menuItem2.Click += new System.EventHandler(this.menuSubscription_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Help";
            this.menuItem4.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "About";
            this.menuItem5.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // PreferencesForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.comboCurrency);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.Text = "PreferencesForm";
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PreferencesForm_Closing);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PreferencesForm_Paint);

        }
		#endregion
		private void PreferencesForm_Load(object sender, System.EventArgs e)
		{
			FormManager.SetWindowLong();
			// Fills the combo box from CurrencyUI using the current working currency.
			CurrencyUI.InitCurrencyCombo( comboCurrency, mReferenceCurrency );

			comboCurrency.Refresh();
		}

		private void PreferencesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int inSelectedIndex = comboCurrency.SelectedIndex;
			// The combo index maps into CurrencyUI.PrCurrencyList, and -1 means no selection. A
			// Cancel result keeps the existing working currency.
			if( inSelectedIndex >= 0 && DialogResult != DialogResult.Cancel )
			{
				mReferenceCurrency = (CurrencyEntity)CurrencyUI.PrCurrencyList[comboCurrency.SelectedIndex];
			}
			else
			{
				// When the user cancels or nothing is selected, closing is allowed only if a home
				// currency already exists. Otherwise an alert is shown, the close is cancelled,
				// and DialogResult is reset to None so the form stays open.
				if( null == ExpenseManager.PrHomeCurrency )
				{
					FormManager.ShowAlert( "strTitle", "strHomeCurrencyBody" );
					e.Cancel = true;
					DialogResult = DialogResult.None;
				}
			}
		}

		private void PreferencesForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The background is painted first so the titles and transparent parts are drawn over
			// it.
			FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kFormBackground), ClientRectangle);

			FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);
			FormManager.PaintTransparent(this, e.Graphics);
			FormManager.PaintTitle(e.Graphics, label2, MainDefines.kTextHiglightColor);
			// This runs on every paint, but the null check at its start means the buttons are
			// created only once.
			InitializeImageButtons();
		}

		private void InitializeImageButtons()
		{
            // we're already initialized
            if (imageButtonSave != null) { return; }

            // Get the background that was painted earlier
            Image background = FormManager.GetImage(kFormBackground);

			// Both buttons take the same background image that the form painted.
			imageButtonSave = new FenroFen.Controls.PocketPC.ImageButton();
			imageButtonSave.Location = new System.Drawing.Point(8, 244);
			imageButtonSave.Size = new System.Drawing.Size(60, 22);
			imageButtonSave.Click += new System.EventHandler(this.buttonSave_Click);
			imageButtonSave.Image = FormManager.GetImage( "button_Save_Normal.gif" );
			imageButtonSave.PrPressedImage = FormManager.GetImage( "button_Save_Pressed.gif" );
			imageButtonSave.PrBackground = background;
			this.Controls.Add( imageButtonSave );
			      
            imageButtonCancel = new FenroFen.Controls.PocketPC.ImageButton();
            imageButtonCancel.Location = new System.Drawing.Point(75, 244);
            imageButtonCancel.Size = new System.Drawing.Size(60, 22);
            this.Controls.Add(imageButtonCancel);
			imageButtonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			imageButtonCancel.Image = FormManager.GetImage( "button_Cancel_Normal.gif" );
			imageButtonCancel.PrPressedImage = FormManager.GetImage( "button_Cancel_Pressed.gif" );
			imageButtonCancel.PrBackground = background;
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuHelp( kFormHelp );
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult starts the close, so PreferencesForm_Closing stores the
			// selected currency.
			DialogResult = DialogResult.OK;
		}

        private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

        private void comboCurrency_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The entry at the combo index becomes the working currency only when
            // OnCurrencySelected returns true.
            if (CurrencyUI.OnCurrencySelected( comboCurrency, inputPanel3, mReferenceCurrency ))
            {
                mReferenceCurrency = (CurrencyEntity)CurrencyUI.PrCurrencyList[comboCurrency.SelectedIndex];
            }
        }
    }
}
