/*
 * Hosts a content view whose layout comes from compiled XAML, built by InitializeComponent in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Controls;

namespace Obmevan.SmartSuite.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnimatedProgressBar : ContentView
    {
        public AnimatedProgressBar()
        {
            InitializeComponent();
        }
    }
}
