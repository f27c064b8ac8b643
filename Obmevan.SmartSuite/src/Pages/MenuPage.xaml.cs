/*
 * Builds the menu from a list of items, choosing one item view for Message mode and another for
 * every other mode, and places them down ContentGrid. Items the user's privileges allow are wired
 * so that a click raises ItemSelected with that item's data; the rest are dimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SmartSuite.Controls.Items;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Database;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public EventHandler<MenuItem> ItemSelected;

        public MenuPage()
        {
            InitializeComponent();
        }

        public void SetMenuItems(List<MenuItem> menus)
        {
            int[] privileges = ApplicationSettings.SystemPrivilegesList;
            int i = 0;
            foreach (var m in menus)
            {
                BaseMasterPageMenuItem it;
                if (m.Mode == Mode.Message)
                {
                    it = new MasterPageMenuItem();
                }
                else
                {
                    it = new MasterPageModeMenuItem();
                }

                it.BindingContext = m;
                // Message items are enabled without a privilege check; any other item needs its
                // mode's integer value in the privileges list.
                if (privileges.Contains((int) m.Mode) || m.Mode == Mode.Message)
                {
					it.ItemClicked += ItemClicked;
                }
                else
                {
                    // Dimmed items get no click handler, so they never raise ItemSelected.
                    it.Opacity = .2;
                }

                ContentGrid.Children.Add(it, 0, i);
                // Rows step by two, so items land at rows 0, 2, 4 and so on.
                i += 2;
            }
        }

        private void ItemClicked(object sender, MenuItem menuItem)
        {
            // If nothing has subscribed, the click is dropped.
            ItemSelected?.Invoke(this, menuItem);
        }
    }
}
