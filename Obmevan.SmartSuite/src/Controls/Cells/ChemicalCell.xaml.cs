/*
 * A list cell whose context-menu click hands the cell's bound item to one static command shared by
 * every instance.
 */
namespace Obmevan.SmartSuite.Controls.Cells
{
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ChemicalCell : SelectableCell
    {
        public static ICommand ContextMenuCommand { get; set; }

        public ChemicalCell()
        {
            InitializeComponent();
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            // Nothing happens if the shared command is still unset.
            ContextMenuCommand?.Execute(BindingContext);
        }
    }
}
