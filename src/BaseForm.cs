using System;
using System.Windows.Forms;
using FenroFen.Expense.BusinessLogic;

namespace FenroFen.PocketPC.Expenses
{
	/// <summary>
	/// Base window that asks for online activation once the user returns to this form after the
	/// application lost focus to another program.
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form
	{
		protected bool mShowOnlineActivation = false;
		protected bool mIgnoreDeactivate = false;

		public BaseForm()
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
            // 
            // BaseForm
            // 
            this.Text = "BaseForm";
		}
		#endregion

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated (e);

			// Set only by OnDeactivate; cleared after one prompt so each return from another app
			// prompts once.
			if (mShowOnlineActivation)
			{
                FormManager.OnlineActivation();
				mShowOnlineActivation = false;
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate (e);

			// Deactivation caused by another window of this application, or suppressed by a
			// derived form, does not trigger the prompt.
			if (!mIgnoreDeactivate && !FormManager.IsApplicationWindow())
			{
				mShowOnlineActivation = true;
			}
		}

        protected void menuPreferences_Click(object sender, EventArgs e)
        {
            FormManager.MenuPreferences(this);
        }

        protected void menuAbout_Click(object sender, EventArgs e)
        {
            FormManager.MenuAbout(this);
        }

        protected void menuSubscription_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
	}
}
