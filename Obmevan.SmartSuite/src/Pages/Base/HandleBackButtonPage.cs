using System;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages.Base
{
	/// <summary>
	/// Page whose back navigation (hardware button here, toolbar arrow in the platform renderer)
	/// runs CustomBackButtonAction instead when EnableBackButtonOverride is set.
	/// </summary>
	public class HandleBackButtonPage : BasePage
	{
		public static readonly BindableProperty EnableBackButtonOverrideProperty = BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool),
			typeof(HandleBackButtonPage), false);

		public Action CustomBackButtonAction { get; set; }

		public bool EnableBackButtonOverride
		{
			get => (bool)GetValue(EnableBackButtonOverrideProperty);
			set => SetValue(EnableBackButtonOverrideProperty, value);
		}

		protected override bool OnBackButtonPressed()
		{
			if (EnableBackButtonOverride && CustomBackButtonAction != null)
			{
				CustomBackButtonAction();
				return true;
			}
			return base.OnBackButtonPressed();
		}
	}
}
