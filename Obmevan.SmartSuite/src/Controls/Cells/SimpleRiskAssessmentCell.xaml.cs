/*
 * A selectable cell that passes its bound item to a shared command when its menu item is clicked.
 */
namespace Obmevan.SmartSuite.Controls.Cells
{
    using System;
    using System.Windows.Input;

    public partial class SimpleRiskAssessmentCell : SelectableCell
    {
      
        public static ICommand ContextMenuCommand { get; set; }


        public SimpleRiskAssessmentCell()
        {
            this.InitializeComponent();
        }

        void MenuItem_OnClicked(object sender, EventArgs e)
        {
            // One static command serves every cell; while it is null, clicks do nothing.
            ContextMenuCommand?.Execute(this.BindingContext);
        }
    }
}
