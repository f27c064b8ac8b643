/*
 * A cell whose menu item click passes the cell's bound data to a command shared by all instances.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Controls;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Controls.Cells
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RiskAssessmentCell : SelectableCell
    {
        /// <summary>
        /// Static, so setting it once applies to every cell; while null, clicks do nothing.
        /// </summary>
        public static System.Windows.Input.ICommand ContextMenuCommand { get; set; }

        public RiskAssessmentCell()
        {
            InitializeComponent();
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            ContextMenuCommand?.Execute(BindingContext);
        }
    }
}
