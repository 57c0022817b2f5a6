/*
 * Tests the Tools screens and the subscription flow. About shows the title, edition and version.
 * Help is called while Console output is captured, and the captured text must contain the screen's
 * topic. The welcome screen leads to the subscription and extend-trial screens or back to the
 * trial. The subscription screen checks an activation code before the server refuses it. Press
 * raises OnActivated by hand before clicking, since the welcome screen builds its buttons on
 * activation, and Submit fills the three fields and presses Submit. The subscription tests start
 * from OnlineActivationUI calls rather than the summary form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FenroFen.Subscription;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// About, Help and the subscription screens.
	/// </summary>
	public class ToolsTests
	{
		[Fact]
		public void AboutShowsNameEditionAndVersion()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<FormAbout>(delegate(FormAbout f)
				{
					Assert.Equal(FormManager.GetString("strTitle"), Ui.Get<Label>(f, "labelAppName").Text);
					// The version follows the edition in parentheses.
					Assert.Equal(FormManager.GetString("strEdition") + " (1.0.0)", Ui.Get<Label>(f, "labelVersion").Text);
					Ui.Get<Button>(f, "button1").PerformClick();
				});

				Ui.Menu(main, "Tools", "About");
			});
		}

		[Fact]
		public void HelpHandsTheScreensTopicToTheHelpViewer()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// Console output is redirected while Help runs and restored in finally, even if
				// the menu call throws. The assertion then looks for the topic name in what was
				// written.
				TextWriter console = Console.Out;
				StringWriter written = new StringWriter();
				Console.SetOut(written);
				try
				{
					Ui.Menu(main, "Tools", "Help");
				}
				finally
				{
					Console.SetOut(console);
				}

				Assert.Contains("Report_Summary", written.ToString());
			});
		}

		[Fact]
		public void WelcomeScreenLeadsToTheSubscriptionAndExtendTrialScreensOrBackToTheTrial()
		{
			Ui.Run(delegate
			{
				// On the first welcome screen, Activate opens the subscription screen, whose
				// Cancel leads back to the welcome screen, where Evaluate is pressed.
				Ui.Expect<SubscriptionFormA>(a => Press(a, "imageButtonActivate"));
				Ui.Expect<SubscriptionFormB>(b => Ui.Click(Ui.Get<Control>(b, "imageButtonCancel")));
				Ui.Expect<SubscriptionFormA>(a => Press(a, "imageButtonEvaluate"));
				// On the third welcome screen, Extend opens the extend-trial screen.
				Ui.Expect<SubscriptionFormA>(a => Press(a, "imageButtonExtend"));
				// An email that differs from its confirmation is refused locally with an alert.
				Ui.Expect<SubscriptionFormC>(c => Submit(c, "me@example.com", "you@example.com", "secret"));
				Ui.ExpectAlert(DialogResult.OK);
				// Matching entries go to the server, whose refusal gives the second alert.
				Ui.Expect<SubscriptionFormC>(c => Submit(c, "me@example.com", "me@example.com", "secret"));
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<SubscriptionFormC>(c => Ui.Click(Ui.Get<Control>(c, "imageButtonCancel")));

				// Evaluate shows nothing more: the next welcome screen is the third.
				OnlineActivationUI.ShowPleaseRegisterForm();
				OnlineActivationUI.ShowPleaseRegisterForm();
				OnlineActivationUI.ShowPleaseRegisterForm();

				Assert.Equal(new string[] { OnlineActivationManager.GetString("strInputEmailPassword"), OnlineActivationManager.GetString("strServerRefused") }, Ui.PrAlerts);
			});
		}

		[Fact]
		public void SubscriptionScreenChecksTheCodeAndTheServerRefusesActivation()
		{
			Ui.Run(delegate
			{
				// The stored email and password fill in the subscription screen.
				OnlineActivationManager.ValidateAndSaveEmailPassword("me@example.com", "me@example.com", "secret", true);
				Ui.Expect<SubscriptionFormB>(delegate(SubscriptionFormB b)
				{
					Assert.Equal(OnlineActivationManager.GetString("strStatus0"), Ui.Get<Label>(b, "labelMessageB1").Text);
					Assert.Equal("me@example.com", Ui.Get<TextBox>(b, "textBoxEmail").Text);
					Assert.Equal("secret", Ui.Get<TextBox>(b, "textBoxPassword").Text);
					Ui.Get<TextBox>(b, "textBoxConfirm").Text = "me@example.com";
					// A short code is refused with the wrong-code alert.
					Ui.Get<TextBox>(b, "textBoxCode").Text = "12-34";
					Ui.Click(Ui.Get<Control>(b, "imageButtonSubmit"));
				});
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<SubscriptionFormB>(delegate(SubscriptionFormB b)
				{
					// A code of four groups of four gets past that check and is refused by the
					// server.
					Ui.Get<TextBox>(b, "textBoxCode").Text = "abcd-efgh-ijkl-mnop";
					Ui.Click(Ui.Get<Control>(b, "imageButtonSubmit"));
				});
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<SubscriptionFormB>(b => Ui.Click(Ui.Get<Control>(b, "imageButtonCancel")));

				OnlineActivationUI.ShowSubscriptionForm();

				Assert.Equal(new string[] { OnlineActivationManager.GetString("strWrongeActivationCode"), OnlineActivationManager.GetString("strServerRefused") }, Ui.PrAlerts);
			});
		}

		/// <summary>
		/// Presses a button of the welcome screen, which builds its buttons when it is activated.
		/// </summary>
		static void Press(SubscriptionFormA a, string button)
		{
			// Xvfb has no window manager to activate a new window, as the device does.
			Ui.Call(a, "OnActivated", EventArgs.Empty);
			Ui.Click(Ui.Get<Control>(a, button));
		}

		/// <summary>
		/// Fills email, confirmation and password, then presses Submit. Any check or alert that
		/// follows depends on the handlers queued after it.
		/// </summary>
		static void Submit(SubscriptionFormC c, string email, string confirm, string password)
		{
			Ui.Get<TextBox>(c, "textBoxEmail").Text = email;
			Ui.Get<TextBox>(c, "textBoxConfirm").Text = confirm;
			Ui.Get<TextBox>(c, "textBoxPassword").Text = password;
			Ui.Click(Ui.Get<Control>(c, "imageButtonSubmit"));
		}
	}
}
