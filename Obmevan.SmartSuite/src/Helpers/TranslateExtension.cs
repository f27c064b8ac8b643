using System;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Helpers
{
    /// <summary>
    /// XAML text by resource key: CommonRes first, then SmartSuiteRes; the key itself when neither
    /// has it.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;
            return CommonRes.ResourceManager.GetString(Text, CommonRes.Culture)
                ?? SmartSuiteRes.ResourceManager.GetString(Text, SmartSuiteRes.Culture)
                ?? Text;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
