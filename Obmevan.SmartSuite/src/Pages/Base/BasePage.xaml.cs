using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using FreshMvvm;
using System;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages.Base
{
	/// <summary>
	/// Base page. All page must extends this page for have same behavior
	/// </summary>
	public partial class BasePage : FreshBaseContentPage
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public BasePage()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, CommonRes.Back);
		}

		/// <summary>
		/// Add a check icon button on header
		/// </summary>
		/// <param name="text">Icon string</param>
		public void AddDoneButton(string text, ContentPage page = null)
		{
			var button = new ToolbarItem
			{
				Text = text,
				Priority = 1,
			};

			button.Clicked += (sender, e) =>
			{
				this.Done();
			};

			// The button may sit on another page, but a click still runs this page's Done.
			page = page ?? this;
			page.ToolbarItems.Add(button);
		}

		/// <summary>
		/// Exit dialog
		/// </summary>
		/// <returns></returns>
		protected override bool OnBackButtonPressed()
		{
			if (this.Navigation.NavigationStack.Count > 1 || this.Navigation.ModalStack.Count > 0)
			{
				return base.OnBackButtonPressed();
			}
			
			// Only on the root page. The alert is awaited later, so the press is consumed at once
			// and the app stays open until the user confirms.
			Device.BeginInvokeOnMainThread(async () =>
			{
				var action = await this.DisplayAlert(CommonRes.Alert, SmartSuiteRes.ExitMessage, CommonRes.OK, CommonRes.No);
				if (action)
				{
					// Subscribers must listen for this exact message name.
					MessagingCenter.Send(this, "Shutdown");
				}
			});
			
			return true;
		}

		private void Done(object sender, EventArgs e)
		{
			this.Done();
		}

		/// <summary>
		/// Execute the done command of the page model
		/// </summary>
		private void Done()
		{
			(this.BindingContext as BasePageModel)?.DoneCommand.Execute(null);
		}
	}
}
