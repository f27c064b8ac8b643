/*
 * On a menu click, runs the shared static command, passing the cell's binding context as the
 * parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls.Cells
{
    public partial class FolderCell : SelectableCell
    {
        /// <summary>
        /// Shared by every FolderCell instance; while it is null, clicks do nothing.
        /// </summary>
        public static ICommand ContextMenuCommand { get; set; }

        public FolderCell()
        {
            InitializeComponent();
        }

        void MenuItem_OnClicked(object sender, EventArgs e)
        {
            ContextMenuCommand?.Execute(this.BindingContext);
        }
    }
}
