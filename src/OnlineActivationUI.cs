/*
 * Static helpers that check the online activation status and show the subscription dialogs.
 * FormManagement updates an expired status, shows any pending registry message and reports whether
 * the status is one of the accepted values. The other methods each show one modal form, read its
 * result, dispose it and then act on that result.
 */
using System;
using System.Windows.Forms;

using FenroFen.Expense.BusinessLogic;
using FenroFen.Subscription;

namespace FenroFen.PocketPC.Expenses
{
	public class OnlineActivationUI
	{
        /// <summary>
        /// Set while FormManagement runs, so a nested call returns false at once.
        /// </summary>
        private static bool mFormMangementLock = false;

        public OnlineActivationUI() {}

		#region Form Management

		public static bool FormManagement()
		{
			if (mFormMangementLock)
				return false;

			OnlineActivationManager oam = OnlineActivationManager.GetManager();

			mFormMangementLock = true;
			bool retCode = false;

			// When the status is 17 or 23 and the expiration time has passed, it becomes 23.
			if (oam.PrStatus == 17 || oam.PrStatus == 23)
			{
				if (DateTime.Now > oam.PrExpirationTime)
					oam.PrStatus = 23;
			}

			ShowSubscriptionMessages();

			// Only statuses 17, 23 and 117 return true. Every other status returns false.
			switch (oam.PrStatus)
			{
                case 17:
                case 23:
                case 117:
                    retCode = true; break;
            }

			mFormMangementLock = false;
			return retCode;
		}

		public static bool ShowSubscriptionMessage(string message)
		{
			SubscriptionMessageForm messageForm = new SubscriptionMessageForm(message);
			messageForm.ShowDialog();

            // The choice is read before Dispose, while the form still exists.
            bool showAgain = messageForm.PrShowAgain;

            messageForm.Dispose();
			
            return showAgain;
		}

		public static void ShowPleaseRegisterForm()
		{
			SubscriptionFormA activeForm = new SubscriptionFormA();
			activeForm.ShowDialog();

			ButtonsFormA button = activeForm.PrButtonPressed;
			activeForm.Dispose();

			// The default button goes on to the subscription form and the extend button to the
			// extend-trial form. Evaluate simply returns.
			switch (button)
			{
				case ButtonsFormA.kDefaultButton:  ShowSubscriptionForm(); break;
				case ButtonsFormA.kExtendButton:   ShowExtendTrialForm(); break;
				case ButtonsFormA.kEvaluateButton: break;
			}
		}

		public static void ShowSubscriptionForm()
		{
			SubscriptionFormB registrationForm = new SubscriptionFormB();
			registrationForm.ShowDialog();

			ButtonsFormB button = registrationForm.PrButtonPressed;
			registrationForm.Dispose();

			switch (button)
			{
				case ButtonsFormB.kSubmitButton: break;
				case ButtonsFormB.kDefaultButton: break;
				case ButtonsFormB.kPurchaseButton: break;
			}
		}

		public static void ShowExtendTrialForm()
		{
            OnlineActivationManager oam = OnlineActivationManager.GetManager();
            SubscriptionFormC extendTrialForm = new SubscriptionFormC();
			extendTrialForm.ShowDialog();

            uint oldState = oam.PrStatus;

			ButtonsFormC button = extendTrialForm.PrButtonPressed;
			extendTrialForm.Dispose();

			switch (button)
			{
				case ButtonsFormC.kDefaultButton:
					if (oldState == 117)
						return;
					break;
				case ButtonsFormC.kCancelButton:
				case ButtonsFormC.kHelpButton:
					if (oldState == 117)
						return;
					break;
			}
		}

		public static void ShowSubscriptionMessages()
		{
			object obj = OnlineActivationManager.GetRegistryValue("Message");

			// Only a non-empty string is shown. If the user declines to see it again, the stored
			// message is cleared to an empty string.
			if (obj != null && ((string)obj).Length > 0)
			{
				bool showAgain = ShowSubscriptionMessage((string)obj);
				if (!showAgain)
					OnlineActivationManager.SetRegistryValue("Message", "");
			}
		}
		#endregion
	}
}
