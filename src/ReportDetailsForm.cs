/*
 * Shows and edits one ExpenseReport in a dialog. The Load handler copies the report's name,
 * description, budget, advanced cash, currencies and days into the controls. Choosing a currency
 * in either combo writes it to the report straight away. When the form closes with any result
 * other than Cancel, Closing checks the name and then SaveReport copies the typed values back. The
 * shared currency list box is added in the constructor and removed in Dispose, and the Save and
 * Cancel image buttons are only created on the first paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;

using FenroFen.Expense.BusinessLogic;
using FenroFen.Controls.PocketPC;

namespace FenroFen.PocketPC.Expenses
{
	/// <summary>
	/// Summary description for ReportDetailsForm.
	/// </summary>
	public class ReportDetailsForm : BaseForm
	{
		#region Private Members

		/// <summary>
		/// Help topic key handed to FormManager.MenuHelp from the Help menu item.
		/// </summary>
		const string kFormHelp = "Report_Details";
		/// <summary>
		/// Used both to paint the form background and as the backdrop drawn behind each image
		/// button.
		/// </summary>
		const string kFormBackground = "background_ReportDetails.jpg";

		private NumericTextBox textBudget;
		private NumericTextBox textCash;
		private ImageButton imageButtonSave;
		private ImageButton imageButtonCancel;
		private ListBox listBoxCurrency;
		private System.Windows.Forms.TextBox textBoxName;

		private Microsoft.WindowsCE.Forms.InputPanel inputPanel4;
		private MainMenu mainMenu1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownDays;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboCash;
		private System.Windows.Forms.ComboBox comboBudget;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxDescription;

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private Label labelTitle;
		private Label labelID;
		private Label labelReportID;
		/// <summary>
		/// Currency changes reach this report as soon as a combo selection is accepted; name,
		/// description, amounts and days reach it only through SaveReport.
		/// </summary>
		private ExpenseReport mExpenseReport;

		#endregion

		#region Public Methods

		public ReportDetailsForm(ExpenseReport report)
		{
			mExpenseReport = report;

			// Comes from CurrencyUI rather than being created here, so Dispose removes it before
			// base disposal and it is not disposed along with this form's own child controls.
			listBoxCurrency = CurrencyUI.ListBox;	
			Controls.Add(listBoxCurrency);

			textBudget = new NumericTextBox();
			textBudget.Location = new Point(110, 110);
			textBudget.Size = new Size(60, 20);
			textBudget.GotFocus += new EventHandler(textBudget_GotFocus);
			textBudget.BackColor = MainDefines.kTextBackColor;
			Controls.Add(textBudget);

			textCash = new NumericTextBox();
			textCash.Location = new Point(110, 135);
			textCash.Size = new Size(60, 20);
			textCash.GotFocus += new EventHandler(textCash_GotFocus);
			textCash.BackColor = MainDefines.kTextBackColor;
			Controls.Add(textCash);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The combos and the up-down control only exist once InitializeComponent has run, so
			// they are coloured after it.
			comboBudget.BackColor = MainDefines.kTextBackColor;
			comboCash.BackColor = MainDefines.kTextBackColor;
			numericUpDownDays.BackColor = MainDefines.kTextBackColor;
		}

		protected override void Dispose(bool disposing)
		{
			Controls.Remove(listBoxCurrency);
			base.Dispose(disposing);
		}

		#endregion

		#region Designer Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.inputPanel4 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.numericUpDownDays = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.comboCash = new System.Windows.Forms.ComboBox();
			this.comboBudget = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelID = new System.Windows.Forms.Label();
			this.labelReportID = new System.Windows.Forms.Label();
			// 
			// textBoxName
			// 
			this.textBoxName.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
			this.textBoxName.ForeColor = System.Drawing.SystemColors.WindowText;
			this.textBoxName.Location = new System.Drawing.Point(110, 35);
			this.textBoxName.MaxLength = 255;
			this.textBoxName.Size = new System.Drawing.Size(120, 20);
			this.textBoxName.Text = "";
			this.textBoxName.GotFocus += new System.EventHandler(this.textBoxName_GotFocus);
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label1.Location = new System.Drawing.Point(10, 35);
			this.label1.Size = new System.Drawing.Size(85, 20);
			this.label1.Text = "Report Name:";
			this.label1.Visible = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.menuItem4);
			this.menuItem1.MenuItems.Add(this.menuItem5);
			this.menuItem1.Text = "Rates";
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Online Rates...";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "Report Rates...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuItem6);
			this.menuItem2.MenuItems.Add(this.menuItemHelp);
			this.menuItem2.MenuItems.Add(this.menuItem9);
			this.menuItem2.Text = "Tools";
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Exit        ";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "Preferences";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Text = "About";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label2.Location = new System.Drawing.Point(10, 65);
			this.label2.Size = new System.Drawing.Size(80, 35);
			this.label2.Text = "Purpose of Trip:";
			this.label2.Visible = false;
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(246)), ((System.Byte)(203)));
			this.textBoxDescription.Location = new System.Drawing.Point(110, 60);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Size = new System.Drawing.Size(120, 45);
			this.textBoxDescription.Text = "";
			this.textBoxDescription.GotFocus += new System.EventHandler(this.textBoxName_GotFocus);
			// 
			// numericUpDownDays
			// 
			this.numericUpDownDays.Location = new System.Drawing.Point(110, 160);
			this.numericUpDownDays.Size = new System.Drawing.Size(55, 20);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label3.Location = new System.Drawing.Point(10, 165);
			this.label3.Size = new System.Drawing.Size(85, 15);
			this.label3.Text = "Days of Trip:";
            this.label3.Visible = false;
			// 
			// comboCash
			// 
			this.comboCash.Location = new System.Drawing.Point(175, 135);
			this.comboCash.Size = new System.Drawing.Size(55, 21);
			this.comboCash.GotFocus += new System.EventHandler(this.comboCash_GotFocus);
			this.comboCash.SelectedIndexChanged += new System.EventHandler(this.comboCash_SelectedIndexChanged);
			// 
			// comboBudget
			// 
			this.comboBudget.Location = new System.Drawing.Point(175, 110);
			this.comboBudget.Size = new System.Drawing.Size(55, 21);
			this.comboBudget.GotFocus += new System.EventHandler(this.comboBudget_GotFocus);
			this.comboBudget.SelectedIndexChanged += new System.EventHandler(this.comboBudget_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label4.Location = new System.Drawing.Point(10, 140);
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.Text = "Advanced Cash:";
            this.label4.Visible = false;
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label5.Location = new System.Drawing.Point(10, 115);
			this.label5.Size = new System.Drawing.Size(95, 16);
			this.label5.Text = "Daily Allowance:";
            this.label5.Visible = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = Color.FromArgb(0, 38, 75);
			this.labelTitle.Location = new System.Drawing.Point(10, 2);
			this.labelTitle.Size = new System.Drawing.Size(215, 20);
			this.labelTitle.Text = "Report Details:";
            this.labelTitle.Visible = false;
			// 
			// labelID
			// 
			this.labelID.ForeColor = Color.FromArgb(0, 38, 75);
			this.labelID.Location = new System.Drawing.Point(10, 190);
			this.labelID.Size = new System.Drawing.Size(100, 16);
            this.labelID.Visible = false;
			// 
			// labelReportID
			// 
			this.labelReportID.ForeColor = Color.FromArgb(0, 38, 75);
			this.labelReportID.Location = new System.Drawing.Point(110, 190);
			this.labelReportID.Size = new System.Drawing.Size(100, 16);
            this.labelReportID.Visible = false;
			// 
			// ReportDetailsForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelReportID);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.numericUpDownDays);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboCash);
			this.Controls.Add(this.comboBudget);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxName);
			this.Menu = this.mainMenu1;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ReportDetailsForm_Closing);
			this.Load += new System.EventHandler(this.ReportDetailsForm_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ReportDetailsForm_Paint);
		}
		#endregion

		#region Form Events

		private void ReportDetailsForm_Load(object sender, System.EventArgs e)
		{
			Text =  FormManager.GetString( "strTitle");

			FormManager.SetWindowLong();

			textBoxName.Text = mExpenseReport.PrName;
			// Focus and SelectAll let the first keystroke replace the whole existing name.
			textBoxName.Focus();
			textBoxName.SelectAll();

			textBoxDescription.Text = mExpenseReport.PrDescription;			
			// F2 gives two decimals, so 12.5 is shown as "12.50".
			textBudget.Text = mExpenseReport.PrBudgetAmount.ToString("F2");
			CurrencyUI.InitCurrencyCombo(comboBudget, mExpenseReport.PrBudget);
			comboBudget.Text = mExpenseReport.PrBudget.PrISOcode;
			textCash.Text = mExpenseReport.PrAdvancedCashAmount.ToString("F2");
			CurrencyUI.InitCurrencyCombo(comboCash, mExpenseReport.PrAdvancedCash);
			comboCash.Text = mExpenseReport.PrAdvancedCash.PrISOcode;
			// Value must lie within the control's Minimum and Maximum, which the designer leaves
			// at their defaults.
			numericUpDownDays.Value = mExpenseReport.PrDays;

			// New reports have no ID, so both ID labels stay empty; otherwise the ID needs at
			// least 12 characters, and "123456789012" is shown as "123456-789012".
			if(mExpenseReport.PrId != null)
			{
				labelID.Text = FormManager.GetString("strReportID");
				labelReportID.Text = mExpenseReport.PrId.Substring(0, 6) + "-" + mExpenseReport.PrId.Substring(6, 6);
			}
		}

		private void ReportDetailsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{  
			// Any close except Cancel, including Save, goes through name validation and then
			// saving.
			if( DialogResult != DialogResult.Cancel)
			{
				ExpenseManagerErrorType valid = ExpenseManagerErrorType.NoError;
				// The comparison ignores case, so renaming an existing report from "Trip" to
				// "trip" skips validation.
				if(mExpenseReport.PrName.ToLower().CompareTo(textBoxName.Text.ToLower()) != 0)
				{
					// The name of the report has changed, so check for validity
					valid = ExpenseManager.IsValidReportName(textBoxName.Text);
				}
				else if(mExpenseReport.PrId == null)
				{
					// The report is a new one, so check for validity
					valid = ExpenseManager.IsValidReportName(textBoxName.Text);
				}

				// Setting e.Cancel keeps the dialog open so the name can be corrected; NoError and
				// any unlisted result fall to default and save.
				switch(valid)
				{
					case ExpenseManagerErrorType.NoName:
						FormManager.ShowAlert("strInvalidNameTitle", "strInvalidNameBody");
						e.Cancel = true;
						break;
					case ExpenseManagerErrorType.InvalidName:
						FormManager.ShowAlert("strInvalidNameTitle", "strInvalidNameBody");
						e.Cancel = true;
						break;
					case ExpenseManagerErrorType.DuplicateName:
						FormManager.ShowAlert("strDuplicateNameTitle", "strDuplicateNameBody");
						e.Cancel = true;
						break;
					default:
						inputPanel4.Enabled = false;										
						SaveReport();						
						break;
				}
			}
            else
            {
                // Cancel skips validation and saving, but currencies picked in the combos have
                // already been written to the report.
                inputPanel4.Enabled = false;
            }
		}

		/// <summary>
		/// The description box is also wired to this handler.
		/// </summary>
		private void textBoxName_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel4.Enabled = true;
		}

		/// <summary>
		/// Setting DialogResult closes the modal form, which runs ReportDetailsForm_Closing.
		/// </summary>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void textCash_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel4.Enabled = true;
		}

		private void comboCash_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only when OnCurrencySelected returns true is the currency replaced, taken from
			// PrCurrencyList at the combo's selected index, so the combo's items must follow that
			// list's order.
			if(CurrencyUI.OnCurrencySelected(comboCash, inputPanel4, mExpenseReport.PrAdvancedCash))
				mExpenseReport.PrAdvancedCash = (CurrencyEntity)CurrencyUI.PrCurrencyList[comboCash.SelectedIndex];
		}

		private void comboCash_GotFocus(object sender, System.EventArgs e)
		{
			// Rebuilds the combo around the report's current advanced-cash currency every time it
			// gains focus.
			CurrencyUI.InitCurrencyCombo(comboCash, mExpenseReport.PrAdvancedCash);
		}

		private void textBudget_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel4.Enabled = true;
		}

		private void comboBudget_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(CurrencyUI.OnCurrencySelected(comboBudget, inputPanel4, mExpenseReport.PrBudget))
				mExpenseReport.PrBudget = (CurrencyEntity)CurrencyUI.PrCurrencyList[comboBudget.SelectedIndex];
		}

		private void comboBudget_GotFocus(object sender, System.EventArgs e)
		{
			CurrencyUI.InitCurrencyCombo(comboBudget, mExpenseReport.PrBudget);
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuUpdateCurrencyRates(this);
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuReportRates(this);
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuAbout(this);
		}

		/// <summary>
		/// The Tools entry titled "Exit" is wired here and passes the form to
		/// FormManager.MenuSubscription.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuSubscription(this);
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuHelp( kFormHelp);
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuPreferences(this);
		} 
		#endregion

		private void SaveReport()
		{
			if(mExpenseReport == null)
				return;

			mExpenseReport.PrName = textBoxName.Text;
			mExpenseReport.PrDescription = textBoxDescription.Text;
			try
			{
				mExpenseReport.PrBudgetAmount = Convert.ToDouble(textBudget.Text);
			}
			catch
			{
				mExpenseReport.PrBudgetAmount = 0d;
			}
			try
			{
				mExpenseReport.PrAdvancedCashAmount = Convert.ToDouble(textCash.Text);
			}
			catch
			{
				mExpenseReport.PrAdvancedCashAmount = 0d;
			}
			// Value is a decimal and is cast to int, dropping any fraction.
			mExpenseReport.PrDays = (int)numericUpDownDays.Value;
		}

		private void ReportDetailsForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kFormBackground), ClientRectangle);
			FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);
			FormManager.PaintTransparent(this, e.Graphics);

			// Buttons are created from the paint handler; the null check in InitializeImageButtons
			// keeps later repaints from adding them again.
			InitializeImageButtons();
		}

		private void InitializeImageButtons()
		{
			// A non-null save button means both buttons already exist, so creation happens only
			// once per form.
			if(imageButtonSave != null) // Already initialized
				return;

			Image background = FormManager.GetImage(kFormBackground);

			imageButtonSave = new ImageButton();
			// Both buttons sit at y 244, below the other controls in the 268-pixel-high client
			// area.
			imageButtonSave.Location = new Point(8, 244);
			imageButtonSave.Size = new Size(60, 22);
			this.Controls.Add(imageButtonSave);
			imageButtonSave.Click += new EventHandler(this.buttonSave_Click);
			imageButtonSave.Image = FormManager.GetImage("button_Save_Normal.gif");
			imageButtonSave.PrPressedImage = FormManager.GetImage("button_Save_Pressed.gif");
			imageButtonSave.PrBackground = background;

			imageButtonCancel = new ImageButton();
			imageButtonCancel.Location = new Point(75, 244);
			imageButtonCancel.Size = new Size(60, 22);
			this.Controls.Add(imageButtonCancel);
			imageButtonCancel.Click += new EventHandler(this.buttonCancel_Click);
			imageButtonCancel.Image = FormManager.GetImage("button_Cancel_Normal.gif");
			imageButtonCancel.PrPressedImage = FormManager.GetImage("button_Cancel_Pressed.gif");
			imageButtonCancel.PrBackground = background;
		}
	}
}
