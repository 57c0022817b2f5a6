/*
 * Shows the stored expense reports in a list so the user can pick one to open, and shows the
 * selected report's budget, advance cash and trip length. The form closes only while a report is
 * selected, and on close it hands that report to ExpenseManager.CurrentReport. Picking a row,
 * opening the context menu and deleting a report all read the report at the same position in
 * ExpenseManager.PrReportList, so the list rows and that list have to stay in the same order.
 * Creating, editing, duplicating and the preferences and rates dialogs go through FormManager.
 * While those dialogs run, mIgnoreDeactivate is set so that losing focus to them does not queue
 * the online activation prompt.
 */
using FenroFen.Expense.BusinessLogic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenroFen.PocketPC.Expenses
{
	//
	// ExpenseManagerForm class
	//
	public class ExpenseManagerForm : System.Windows.Forms.Form
	{
		// constants
		private const string kFormHelp = "ReportManagement";
		/// <summary>
		/// Drawn behind the form in Paint and passed to each image button as its background.
		/// </summary>
		private const string kFormBackground = "background_ReportManagement.jpg";

		// controls
		private FenroFen.Controls.PocketPC.ImageButton imageButtonNewReport;
		/// <summary>
		/// These buttons are not built in InitializeComponent; they stay null until the first Paint
		/// calls InitializeImageButtons.
		/// </summary>
		private FenroFen.Controls.PocketPC.ImageButton imageButtonOpen;
		private FenroFen.Controls.PocketPC.ImageButton imageButtonDetails;

		// members
		private bool mInited					= false;
		/// <summary>
		/// Set when the form loses focus to a window outside the application; the next activation
		/// shows the online activation prompt and clears it.
		/// </summary>
		private bool mShowOnlineActivation		= false;
		/// <summary>
		/// Set while this form opens one of its own dialogs, so that losing focus to that dialog
		/// does not set mShowOnlineActivation.
		/// </summary>
		private bool mIgnoreDeactivate			= false;

		/// <summary>
		/// Selected report; the Delete, Duplicate and Report Rates menu items are enabled only
		/// while it is not null, and closing the form is blocked while it is null.
		/// </summary>
		private ExpenseReport mExpenseReport	= null;

		//
		// constructor
		//
		public ExpenseManagerForm()
		{
			//
			// required for Windows Form Designer support
			//
			InitializeComponent();

			// set list box properties
			this.listBoxReports.BackColor	= MainDefines.kTextBackColor;
		}

		//
		// Clean up any resources being used.
		//
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		//
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		//
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemReportRates = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemSubscribe = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.labelReportName = new System.Windows.Forms.Label();
			this.listBoxReports = new System.Windows.Forms.ListBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemDetails = new System.Windows.Forms.MenuItem();
			this.menuDuplicate = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelBudgetCurrency = new System.Windows.Forms.Label();
			this.labelBudget = new System.Windows.Forms.Label();
			this.labelCashCurrency = new System.Windows.Forms.Label();
			this.labelCash = new System.Windows.Forms.Label();
			this.labelDaysNumber = new System.Windows.Forms.Label();
			this.labelDays = new System.Windows.Forms.Label();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemNew);
			this.mainMenu1.MenuItems.Add(this.menuItem4);
			this.mainMenu1.MenuItems.Add(this.menuItem7);
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItemNew
			// 
			this.menuItemNew.Text = "New";
			this.menuItemNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.MenuItems.Add(this.menuItem5);
			this.menuItem4.MenuItems.Add(this.menuItem6);
			this.menuItem4.Text = "Reports";
			this.menuItem4.Popup += new System.EventHandler(this.menuItem4_Popup);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "Delete";
			this.menuItem5.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "Duplicate";
			this.menuItem6.Click += new System.EventHandler(this.menuDuplicate_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.MenuItems.Add(this.menuItem3);
			this.menuItem7.MenuItems.Add(this.menuItemReportRates);
			this.menuItem7.Text = "Rates";
			this.menuItem7.Popup += new System.EventHandler(this.menuItem7_Popup);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Online Rates...";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItemReportRates
			// 
			this.menuItemReportRates.Text = "Report Rates...";
			this.menuItemReportRates.Click += new System.EventHandler(this.menuItemReportRates_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.menuItemSubscribe);
			this.menuItem1.MenuItems.Add(this.menuItem10);
			this.menuItem1.MenuItems.Add(this.menuItemHelp);
			this.menuItem1.MenuItems.Add(this.menuAbout);
			this.menuItem1.Text = "Tools";
			// 
			// menuItemSubscribe
			// 
			this.menuItemSubscribe.Text = "Exit        ";
			this.menuItemSubscribe.Click += new System.EventHandler(this.menuItemSubscribe_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Text = "Preferences";
			this.menuItem10.Click += new System.EventHandler(this.menuItemPrefs_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "";
			// 
			// labelReportName
			// 
			this.labelReportName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelReportName.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.labelReportName.Location = new System.Drawing.Point(0, 144);
			this.labelReportName.Size = new System.Drawing.Size(240, 16);
			this.labelReportName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelReportName.Visible = false;
			// 
			// listBoxReports
			// 
			this.listBoxReports.Location = new System.Drawing.Point(8, 30);
			this.listBoxReports.Size = new System.Drawing.Size(224, 80);
			this.listBoxReports.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxReports_KeyDown);
			this.listBoxReports.SelectedIndexChanged += new System.EventHandler(this.listBoxReports_SelectedIndexChanged);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.Add(this.menuItemDetails);
			this.contextMenu1.MenuItems.Add(this.menuDuplicate);
			this.contextMenu1.MenuItems.Add(this.menuDelete);
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuItemDetails
			// 
			this.menuItemDetails.Text = "Details...";
			this.menuItemDetails.Click += new System.EventHandler(this.buttonDetails_Click);
			// 
			// menuDuplicate
			// 
			this.menuDuplicate.Text = "Duplicate...";
			this.menuDuplicate.Click += new System.EventHandler(this.menuDuplicate_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Text = "&Delete...";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label3.Location = new System.Drawing.Point(10, 168);
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.Text = "Daily Allowance:";
			this.label3.Visible = false;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label4.Location = new System.Drawing.Point(10, 189);
			this.label4.Size = new System.Drawing.Size(97, 16);
			this.label4.Text = "Advanced Cash:";
			this.label4.Visible = false;
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.label2.Location = new System.Drawing.Point(10, 210);
			this.label2.Size = new System.Drawing.Size(85, 15);
			this.label2.Text = "Days of Trip:";
			this.label2.Visible = false;
			// 
			// inputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.labelTitle.Location = new System.Drawing.Point(10, 2);
			this.labelTitle.Size = new System.Drawing.Size(205, 16);
			this.labelTitle.Text = "Reports Management";
			this.labelTitle.Visible = false;
			// 
			// labelBudgetCurrency
			// 
			this.labelBudgetCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this.labelBudgetCurrency.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.labelBudgetCurrency.Location = new System.Drawing.Point(170, 168);
			this.labelBudgetCurrency.Size = new System.Drawing.Size(35, 15);
			this.labelBudgetCurrency.Visible = false;
			// 
			// labelBudget
			// 
			this.labelBudget.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelBudget.ForeColor = System.Drawing.Color.Red;
			this.labelBudget.Location = new System.Drawing.Point(105, 168);
			this.labelBudget.Size = new System.Drawing.Size(60, 16);
			this.labelBudget.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelBudget.Visible = false;
			// 
			// labelCashCurrency
			// 
			this.labelCashCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this.labelCashCurrency.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.labelCashCurrency.Location = new System.Drawing.Point(170, 189);
			this.labelCashCurrency.Size = new System.Drawing.Size(35, 15);
			this.labelCashCurrency.Visible = false;
			// 
			// labelCash
			// 
			this.labelCash.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelCash.ForeColor = System.Drawing.Color.Red;
			this.labelCash.Location = new System.Drawing.Point(105, 189);
			this.labelCash.Size = new System.Drawing.Size(60, 16);
			this.labelCash.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelCash.Visible = false;
			// 
			// labelDaysNumber
			// 
			this.labelDaysNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelDaysNumber.ForeColor = System.Drawing.Color.Red;
			this.labelDaysNumber.Location = new System.Drawing.Point(110, 210);
			this.labelDaysNumber.Size = new System.Drawing.Size(55, 15);
			this.labelDaysNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelDaysNumber.Visible = false;
			// 
			// labelDays
			// 
			this.labelDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this.labelDays.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
			this.labelDays.Location = new System.Drawing.Point(170, 210);
			this.labelDays.Size = new System.Drawing.Size(35, 15);
			this.labelDays.Visible = false;
			// 
			// ExpenseManagerForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.listBoxReports);
			this.Controls.Add(this.labelDays);
			this.Controls.Add(this.labelDaysNumber);
			this.Controls.Add(this.labelCashCurrency);
			this.Controls.Add(this.labelCash);
			this.Controls.Add(this.labelBudgetCurrency);
			this.Controls.Add(this.labelBudget);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelReportName);
			this.Menu = this.mainMenu1;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ExpenseManagerForm_Closing);
			this.Load += new System.EventHandler(this.ExpenseManagerForm_Load);
			this.Closed += new System.EventHandler(this.ExpenseManagerForm_Closed);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExpenseManagerForm_Paint);
		}
		#endregion

		#region Event Handlers

		//
		// ExpenseManagerForm_Load
		//
		private void ExpenseManagerForm_Load(object sender, System.EventArgs e)
		{
			// set the window style to prevent sip covering the application and the start menu
			FenroFen.PocketPC.Expenses.FormManager.SetWindowLong();

			// hide list box
			this.listBoxReports.Visible = false;

			// load all reports
			this.LoadAllReports();

			// we have now inited the form
			this.mInited = true;

			// check the app settings for missing home currency.....possible bad data
			if (FormManager.FirstLaunch())
			{
				// alert the user 
				FormManager.ShowAlert("strTitle", "strSetHomeCurrency");

				// ignore deactivate
				this.mIgnoreDeactivate = true;
				// The flag is cleared again right after the dialog returns, so deactivations from
				// then on count again.
				FormManager.MenuPreferences(this);
				this.mIgnoreDeactivate = false;

				// do we have a home currency now? If so then they did
				// not cancel.  If so create a new report on their behalf
				if (ExpenseManager.PrHomeCurrency != null)
				{
					// alert them that they need to create a report in order change a few things
					DialogResult newReport = FormManager.ShowAlert("strNewReportTitle", "strNewReportBody", MessageBoxButtons.YesNo);

					// A home currency that is still null means the preferences dialog was
					// cancelled, so no new report is offered in that case.
					if (newReport == DialogResult.Yes)
					{
						CreateReport();
					}
				}
			}
		}

		//
		// ExpenseManagerForm_Paint
		//
		private void ExpenseManagerForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The title and report name labels are created hidden; their text is drawn here onto
			// the background with a shadow.
			FormManager.PaintBackground(e.Graphics, FormManager.GetImage(ExpenseManagerForm.kFormBackground), this.ClientRectangle);
			FormManager.PaintTitle(e.Graphics, this.labelTitle, MainDefines.kShadowColor);
			FormManager.PaintTitle(e.Graphics, this.labelReportName, MainDefines.kShadowColor);

			FormManager.PaintTransparent(this, e.Graphics);

			// initialize image buttons
			InitializeImageButtons();

			// The list box is hidden in Load and shown on the first paint, once the background and
			// buttons are in place.
			if (!this.listBoxReports.Visible) 
			{
				this.listBoxReports.Visible = true;
			}
		}

		//
		// InitializeImageButtons
		//
		private void InitializeImageButtons()
		{
			// initialize the controls only once
			if (this.imageButtonNewReport != null)
				return;

			// Each button gets the same form background image.
			Image bkg = FormManager.GetImage(ExpenseManagerForm.kFormBackground);

			// Open
			this.imageButtonOpen			= new FenroFen.Controls.PocketPC.ImageButton();
			// The three buttons sit side by side at y 115, just under the list box, which ends at
			// y 110 (30 + 80): Open spans x 5 to 65, New Report 66 to 173, Details 174 to 234.
			this.imageButtonOpen.Location	= new System.Drawing.Point(5, 115);
			this.imageButtonOpen.Size		= new System.Drawing.Size(60, 22);
			this.Controls.Add(this.imageButtonOpen);
			// Open, New Report and Details use the same handlers as the Enter key, the New menu
			// item and the context menu Details item.
			this.imageButtonOpen.Click		+= new System.EventHandler(this.buttonOpen_Click);

			this.imageButtonOpen.Image				= FormManager.GetImage("button_Open_Normal.gif");
			this.imageButtonOpen.PrPressedImage		= FormManager.GetImage("button_Open_Pressed.gif");
			this.imageButtonOpen.PrBackground		= bkg;

			// New Report
			this.imageButtonNewReport				= new FenroFen.Controls.PocketPC.ImageButton();
			this.imageButtonNewReport.Location		= new System.Drawing.Point(66, 115);
			this.imageButtonNewReport.Size			= new System.Drawing.Size(107, 22);
			this.Controls.Add(this.imageButtonNewReport);
			this.imageButtonNewReport.Click			+= new System.EventHandler(this.buttonNew_Click);

			this.imageButtonNewReport.Image			= FormManager.GetImage("button_NewReport_normal.gif");
			this.imageButtonNewReport.PrPressedImage	= FormManager.GetImage("button_NewReport_pressed.gif");
			this.imageButtonNewReport.PrBackground	= bkg;

			// Details
			this.imageButtonDetails					= new FenroFen.Controls.PocketPC.ImageButton();
			this.imageButtonDetails.Location		= new System.Drawing.Point(174, 115);
			this.imageButtonDetails.Size			= new System.Drawing.Size(60, 22);
			this.Controls.Add(this.imageButtonDetails);
			this.imageButtonDetails.Click			+= new System.EventHandler(this.buttonDetails_Click);

			this.imageButtonDetails.Image			= FormManager.GetImage("button_Details_Normal.gif");
			this.imageButtonDetails.PrPressedImage	= FormManager.GetImage("button_Details_Pressed.gif");
			this.imageButtonDetails.PrBackground	= bkg;
		}

		//
		// ExpenseManagerForm_Closing
		//
		private void ExpenseManagerForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// With no report chosen the close is cancelled, so the caller always gets a report
			// back.
			if (this.mExpenseReport == null)
			{
				e.Cancel = true;
			}

			// Runs even when the close was cancelled, so CurrentReport then becomes null.
			ExpenseManager.CurrentReport = this.mExpenseReport;
		}

		//
		// ExpenseManagerForm_Closed
		//
		private void ExpenseManagerForm_Closed(object sender, System.EventArgs e)
		{
			if (ExpenseManager.CurrentReport == null)
				return;

			// save the report name for next time
			FormManager.AppSettings["LastReport"] = ExpenseManager.CurrentReport.PrName;

			// The settings key "LastReport" holds the report's name, not its position in the list.
			this.inputPanel.Enabled = false;
		}

		//
		// OnActivated
		//
		protected override void OnActivated(System.EventArgs e)
		{
			base.OnActivated (e);

			// OnDeactivate sets this flag; the prompt is shown the next time this form comes back
			// to the front, and only once.
			if (this.mShowOnlineActivation)
			{
				FenroFen.PocketPC.Expenses.FormManager.OnlineActivation();
				this.mShowOnlineActivation = false;
			}
		}

		//
		// OnDeactivate
		//
		protected override void OnDeactivate(System.EventArgs e)
		{
			base.OnDeactivate (e);
			// Focus that moves to another of the application's own windows does not count.
			if (!this.mIgnoreDeactivate && !FenroFen.PocketPC.Expenses.FormManager.IsApplicationWindow())
			{
				this.mShowOnlineActivation	= true;
			}
		}

		//
		// buttonOpen_Click
		//
		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			if (this.listBoxReports.SelectedIndex >= 0) 
			{
				// Setting DialogResult on a form shown as a dialog closes it, so the Closing
				// handler then records the selected report.
				this.DialogResult = DialogResult.OK;
			}
		}

		//
		// buttonDetails_Click
		//
		private void buttonDetails_Click(object sender, System.EventArgs e)
		{
			this.EditReport();
		}

		//
		// buttonNew_Click
		//
		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			this.CreateReport();
		}

		//
		// inputPanel_EnabledChanged
		//
		private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
		{
			// Runs when the software keyboard is shown or hidden.
			CurrencyUI.ResizeCurrencyListBox(inputPanel);
		}

		//
		// contextMenu1_Popup
		//
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			int	i = this.listBoxReports.SelectedIndex;

			if (i >= 0)
			{
				// Loads the pressed row before the menu opens, so Duplicate and Delete act on that
				// report and not an older selection.
				ExpenseManager.CurrentReport = this.mExpenseReport = (ExpenseReport)ExpenseManager.PrReportList[i];
				LoadReport();
			}
		}

		//
		// menuItem3_Click
		//
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Each dialog call is wrapped in the same set and clear of mIgnoreDeactivate.
			this.mIgnoreDeactivate = true;
			FenroFen.PocketPC.Expenses.FormManager.MenuUpdateCurrencyRates(this);
			this.mIgnoreDeactivate = false;
		}

		//
		// menuItemReportRates_Click
		//
		private void menuItemReportRates_Click(object sender, System.EventArgs e)
		{
			this.mIgnoreDeactivate = true;
			FenroFen.PocketPC.Expenses.FormManager.MenuReportRates(this);
			this.mIgnoreDeactivate = false;
		}

		//
		// menuAbout_Click
		//
		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuAbout(this);
		}

		//
		// menuItemSubscribe_Click
		//
		private void menuItemSubscribe_Click(object sender, System.EventArgs e)
		{
			FenroFen.PocketPC.Expenses.FormManager.MenuSubscription(this);
		}

		//
		// menuDelete_Click
		//
		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			this.DeleteReport();
		}

		//
		// menuDuplicate_Click
		//
		private void menuDuplicate_Click(object sender, System.EventArgs e)
		{
			this.mIgnoreDeactivate = true;

			ExpenseReport expenseReport;

			// Copies the current report; a null result means the dialog was cancelled and nothing
			// is added.
			expenseReport = FenroFen.PocketPC.Expenses.FormManager.MenuCopyReport(this, this.mExpenseReport);

			if (expenseReport != null)
			{
				this.InsertReport(expenseReport);
			}

			this.mIgnoreDeactivate = false;
		}

		//
		// menuItemHelp_Click
		//
		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			FenroFen.PocketPC.Expenses.FormManager.MenuHelp(ExpenseManagerForm.kFormHelp);
		}

		//
		// menuItemPrefs_Click
		//
		private void menuItemPrefs_Click(object sender, System.EventArgs e)
		{
			this.mIgnoreDeactivate = true;
			FenroFen.PocketPC.Expenses.FormManager.MenuPreferences(this);
			this.mIgnoreDeactivate = false;
		}

		//
		// menuItem4_Popup
		//
		private void menuItem4_Popup(object sender, System.EventArgs e)
		{
			// Delete and Duplicate are enabled only while a report is selected.
			this.menuItem5.Enabled	= (this.mExpenseReport != null);
			this.menuItem6.Enabled	= (this.mExpenseReport != null);
		}

		//
		// menuItem7_Popup
		//
		private void menuItem7_Popup(object sender, System.EventArgs e)
		{
			// Report Rates needs a selected report; Online Rates stays enabled at all times.
			this.menuItemReportRates.Enabled	= (this.mExpenseReport != null);
		}

		#endregion

		#region Private Methods

		//
		// LoadAllReports
		//
		private void LoadAllReports()
		{
			// load current report
			this.mExpenseReport = ExpenseManager.CurrentReport;		

			// load the last opened report
			if (this.mExpenseReport == null && ExpenseManager.PrReportList.Count > 0)
			{
				// With no current report, the first stored report is taken, as long as the list is
				// not empty.
				ExpenseManager.CurrentReport = this.mExpenseReport = (ExpenseReport)ExpenseManager.PrReportList[0];
			}

			string	truncate;
			int		index;

			foreach (ExpenseReport	report in ExpenseManager.PrReportList)
			{
				// Rows are added only for reports that are not marked deleted, and their row
				// number is then used as the PrReportList index elsewhere.
				if (report.PrIsDeleted)
					continue;
							
				// Truncate report name to see all characters
				truncate	= FormManager.TruncateString(report.PrName, this.listBoxReports.Font, this.listBoxReports.ClientSize.Width - 6);
				// Add returns the row just added, and that row is selected when it holds the
				// current report.
				index		= this.listBoxReports.Items.Add(truncate);

				// select the current report
				if (report == this.mExpenseReport)
				{
					// mInited is still false here, so the selection change handler returns early;
					// LoadReport below fills in the details instead.
					this.listBoxReports.SelectedIndex = index;
				}
			}

			// loads the report details
			LoadReport();
		}

		//
		// LoadReport
		//
		private void LoadReport()
		{
			// With nothing selected the labels keep their old text.
			if (this.mExpenseReport == null)
				return;

			// Truncate report name to see all characters
			string truncate = FormManager.TruncateString(this.mExpenseReport.PrName, this.Font, this.Width - 75);

			// The name is cut to the form width less 75 pixels, so that the localized "details"
			// word and the colon after it still fit.
			this.labelReportName.Text			= truncate + " " + FormManager.GetString("strDetails") + ":";
			this.Invalidate(this.labelReportName.Bounds);

			// F2 always shows two decimals, so a budget of 12.5 is shown as 12.50.
			this.labelBudget.Text				= this.mExpenseReport.PrBudgetAmount.ToString("F2");
			this.Invalidate(this.labelBudget.Bounds);

			this.labelBudgetCurrency.Text		= this.mExpenseReport.PrBudget.PrISOcode;
			this.Invalidate(this.labelBudgetCurrency.Bounds);

			this.labelCash.Text					= this.mExpenseReport.PrAdvancedCashAmount.ToString("F2");
			this.Invalidate(this.labelCash.Bounds);

			this.labelCashCurrency.Text			= this.mExpenseReport.PrAdvancedCash.PrISOcode;
			this.Invalidate(this.labelCashCurrency.Bounds);

			this.labelDaysNumber.Text			= this.mExpenseReport.PrDays.ToString();

			// Only exactly 1 takes the singular word; 0 and 2 both take the plural.
			if (this.mExpenseReport.PrDays == 1)
			{
				this.labelDays.Text				= FormManager.GetString("strDay");
			}
			else
			{
				this.labelDays.Text				= FormManager.GetString("strDays");
			}

			this.Invalidate(this.labelDays.Bounds);
			this.Invalidate(this.labelDaysNumber.Bounds);

			// Focus on report list. Not on truncated report name.
			listBoxReports.Focus();
		}

		//
		// DeleteReport
		//
		private void DeleteReport()
		{
			//Confirm with user deletion
			DialogResult dr = FormManager.ShowAlert("strDeleteReportTitle", "strDeleteReportBody", MessageBoxButtons.YesNo);
			// Nothing changes unless the user answers Yes.
			if (dr == DialogResult.Yes)
			{
				ExpenseManager.DeleteReport(mExpenseReport);

				// Delete from list
				this.listBoxReports.Items.RemoveAt(this.listBoxReports.SelectedIndex);

				if(this.listBoxReports.Items.Count > 0)
				{
					this.listBoxReports.SelectedIndex = 0;		// this should trigger the Selected changed index method
					// The deleted report's row has been removed, so row 0 is read from
					// PrReportList by the same index.
					this.mExpenseReport = (ExpenseReport)ExpenseManager.PrReportList[this.listBoxReports.SelectedIndex];
					ExpenseManager.CurrentReport = this.mExpenseReport;
					LoadReport();
					this.listBoxReports.ContextMenu = this.contextMenu1;
				}
				else
				{
					// With the last row gone the labels are blanked, the selection is dropped and
					// the context menu is removed so it cannot act on no report.
					ClearReport();
					this.mExpenseReport = null;
					this.listBoxReports.ContextMenu = null;
				}
			}
		}

		//
		// CreateReport
		//
		private void CreateReport()
		{
			this.mIgnoreDeactivate = true;

			ExpenseReport expenseReport;

			// A null result means the new report dialog was cancelled, and the list is left as it
			// was.
			expenseReport = FenroFen.PocketPC.Expenses.FormManager.MenuNewReport(this);

			if (expenseReport != null)
			{
				// Set before the insert, so the Delete and Duplicate menu items are enabled even
				// if the selection handler does not run.
				this.mExpenseReport = expenseReport;
				this.InsertReport(expenseReport);
			}

			this.mIgnoreDeactivate = false;
		}

		//
		// InsertReport
		//
		private void InsertReport(ExpenseReport report)
		{
			// Mono keeps the selection on row 0 when a row goes in above it, and selecting row
			// 0 again would then load no report: the selection is cleared first.
			this.listBoxReports.SelectedIndex	= -1;
			// New and duplicated reports go in at the top, and the row text is the name without
			// truncating.
			this.listBoxReports.Items.Insert(0, report.PrName);
			this.listBoxReports.SelectedIndex	= 0;
		}

		//
		// EditReport
		//
		private void EditReport()
		{
			int index;

			this.mIgnoreDeactivate = true;
			// The list row and title are redrawn only when the edit dialog returns true.
			if (FenroFen.PocketPC.Expenses.FormManager.MenuEditReport(this, this.mExpenseReport))
			{
				index = this.listBoxReports.SelectedIndex;

				if (index >= 0)
				{
					string truncate;
					
					// Truncate report name to see all characters
					truncate = FormManager.TruncateString(this.mExpenseReport.PrName, this.listBoxReports.Font, this.listBoxReports.ClientSize.Width - 6);
					// Replacing the item text makes the list show the new name; the name is cut to
					// the list width less 6 pixels, as in LoadAllReports.
					this.listBoxReports.Items[index] = truncate;

					
					// Truncate report name to see all characters
					truncate = FormManager.TruncateString(this.mExpenseReport.PrName, this.Font, this.Width - 75);
					this.labelReportName.Text = truncate + " " + FormManager.GetString("strDetails") + ":";

					// Selecting the same row again keeps it highlighted after its text was
					// replaced.
					this.listBoxReports.SelectedIndex = index;
				}
			}

			this.mIgnoreDeactivate = false;
		}

		//
		// ClearReport
		//
		private void ClearReport()
		{
			// clear
			this.labelReportName.Text			= "";
			// Each label is invalidated because its text is drawn by the form's paint code, not by
			// the label.
			this.Invalidate(this.labelReportName.Bounds);

			this.labelBudget.Text				= "";
			this.Invalidate(this.labelBudget.Bounds);

			this.labelBudgetCurrency.Text		= "";
			this.Invalidate(this.labelBudgetCurrency.Bounds);

			this.labelCash.Text					= "";
			this.Invalidate(this.labelCash.Bounds);

			this.labelCashCurrency.Text			= "";
			this.Invalidate(this.labelCashCurrency.Bounds);

			this.labelDaysNumber.Text			= "";

			this.labelDays.Text					= "";
			this.Invalidate(this.labelDays.Bounds);
			this.Invalidate(this.labelDaysNumber.Bounds);
		}

		#endregion

		//
		// listBoxReports_SelectedIndexChanged
		//
		private void listBoxReports_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Changes made while LoadAllReports fills the list are ignored, because it loads the
			// details itself.
			if (!this.mInited)
				return;

			int	i = this.listBoxReports.SelectedIndex;

			if (i >= 0)
			{
				// The selected row is used directly as the PrReportList index, and the report
				// becomes the form's report and the global current report.
				ExpenseManager.CurrentReport = this.mExpenseReport = (ExpenseReport)ExpenseManager.PrReportList[i];
				LoadReport();
			}

			// The context menu is attached only while the list has rows, so it cannot open on an
			// empty list.
			if (this.listBoxReports.Items.Count > 0)
			{
				// need to re-assign the context menu so that it is available
				this.listBoxReports.ContextMenu = this.contextMenu1;
			}
			else
			{
				this.listBoxReports.ContextMenu = null;
			}
		}

		//
		// listBoxReports_KeyDown
		//
		private void listBoxReports_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter on a selected row closes the form in the same way as the Open button.
			if((e.KeyCode == System.Windows.Forms.Keys.Enter) && (this.listBoxReports.SelectedIndex >= 0)) 
			{
				this.DialogResult = DialogResult.OK;	// same as opening report
			}
		}	

		#region Controls

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox listBoxReports;
		private System.Windows.Forms.Label labelReportName;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuItemSubscribe;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.Label labelBudgetCurrency;
		private System.Windows.Forms.Label labelBudget;
		private System.Windows.Forms.Label labelCashCurrency;
		private System.Windows.Forms.Label labelCash;
		private System.Windows.Forms.Label labelDaysNumber;
		private System.Windows.Forms.Label labelDays;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemReportRates;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItemDetails;
		private System.Windows.Forms.MenuItem menuDuplicate;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.MenuItem menuDelete;

		#endregion Controls
	}
}
