/*
 * Builds the app's master-detail shell, a menu page plus one detail page per product mode listed
 * in ApplicationSettings.SystemPrivilegesList, along with sync and settings pages. The menu rows
 * come from a fixed list, so there are rows for modes that have no page. The first privileged
 * mode, checked in the order Sds, V, Mini, Cobra, Er, becomes the selected row and the value of
 * AppContext.Mode. Tapping a row moves the selection mark and, when a page is registered under
 * that row's Id, swaps Detail and updates AppContext.Mode.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Settings;
using Obmevan.SmartSuite.Pages;
using Obmevan.SmartSuite.Resources;
using IR.XF.Standard.Framework.Interfaces.Logger;
using SimpleAuth;
using FreshMvvm;
using Xamarin.Forms;
using ILocalPersistence = SimpleAuth.Abstractions.ILocalPersistence;

namespace Obmevan.SmartSuite
{
    public class SSMasterDetailNavigationContainer : FreshMasterDetailNavigationContainer
    {
        /// <summary>
        /// The row currently marked selected. SetSelectedMenuItem at the end of the constructor
        /// sets it, and the tap handler dereferences it.
        /// </summary>
        private MenuItem _selectedMenuItem;
        /// <summary>
        /// Each row's Id matches the title passed to AddPage, which lets the tap handler look the
        /// page up with Pages[menuItem.Id].
        /// </summary>
        private readonly List<MenuItem> _pageIcons;

        private static ILogger _logger = DependencyService.Get<ILogManager>().GetLog();


        public SSMasterDetailNavigationContainer(string naserviceName) : base(naserviceName)
        {
            _pageIcons = new List<MenuItem>
            {
                new MenuItem {Id = SmartSuiteRes.Smart_Sds, Title = SmartSuiteRes.MenuItemSDS, IconSource = "radiobutton", IconSourceSelected = "radiobuttonselected", Mode = Mode.Smart_Sds},
                new MenuItem {Id = SmartSuiteRes.Smart_V, Title = SmartSuiteRes.MenuItemV, IconSource = "radiobutton", IconSourceSelected = "radiobuttonselected", Mode = Mode.Smart_V},
                new MenuItem {Id = SmartSuiteRes.Smart_Mini, Title = SmartSuiteRes.MenuItemMini, IconSource = "radiobutton", IconSourceSelected = "radiobuttonselected", Mode = Mode.Smart_Mini},
                new MenuItem {Id = SmartSuiteRes.Smart_Cobra, Title = SmartSuiteRes.MenuItemCobra, IconSource = "radiobutton", IconSourceSelected = "radiobuttonselected", Mode = Mode.Smart_Cobra},
                new MenuItem {Id = SmartSuiteRes.Smart_Er, Title = SmartSuiteRes.MenuItemEr, IconSource = "radiobutton",  IconSourceSelected = "radiobuttonselected", Mode = Mode.Smart_Er},
                new MenuItem {Id = SmartSuiteRes.MenuItemSync, Title = SmartSuiteRes.MenuItemSync, IconSource = "synchronizationicon", Mode = Mode.Message},
                new MenuItem {Id = SmartSuiteRes.MenuItemSettings, Title = SmartSuiteRes.MenuItemSettings, IconSource = "triangle", Mode = Mode.Message},
            };
            // Each privilege branch below overwrites this only while it is still Initial, so the
            // first privileged mode wins; for example, privileges for Mini and Er give Smart_Mini.
            var firstPageMode = Mode.Initial;
            var systemPrivileges = ApplicationSettings.SystemPrivilegesList;

            MasterBehavior = MasterBehavior.SplitOnLandscape;
            
            // FreshMvvm's Init calls CreateMenuPage with this title and icon, so _pageIcons has to
            // be filled before this call.
            Init(SmartSuiteRes.Mode_Select, "hamburgericon");


            if (systemPrivileges.Contains((int)Mode.Smart_Sds))
            {
                firstPageMode = (firstPageMode == Mode.Initial) ? Mode.Smart_Sds : firstPageMode;
                this.AddPage<SmartSdsPageModel>(SmartSuiteRes.Smart_Sds);
            }

            if (systemPrivileges.Contains((int)Mode.Smart_V))
            {
                firstPageMode = (firstPageMode == Mode.Initial) ? Mode.Smart_V : firstPageMode;
                this.AddPage<SmartVPageModel>(SmartSuiteRes.Smart_V);
            }

            if (systemPrivileges.Contains((int)Mode.Smart_Mini))
            {
                firstPageMode = (firstPageMode == Mode.Initial) ? Mode.Smart_Mini : firstPageMode;
                this.AddPage<SmartIniPageModel>(SmartSuiteRes.Smart_Mini);
            }

            if (systemPrivileges.Contains((int)Mode.Smart_Cobra))
            {
                firstPageMode = (firstPageMode == Mode.Initial) ? Mode.Smart_Cobra : firstPageMode;
                this.AddPage<SmartCobraPageModel>(SmartSuiteRes.Smart_Cobra);
            }

            if (systemPrivileges.Contains((int)Mode.Smart_Er))
            {
                firstPageMode = (firstPageMode == Mode.Initial) ? Mode.Smart_Er : firstPageMode;
                this.AddPage<SmartErPageModel>(SmartSuiteRes.Smart_Er);
            }

            // Sync and settings pages are always added, whatever the privileges; their Message rows
            // stay tappable.
            AddPage<SyncPageModel>(SmartSuiteRes.MenuItemSync);
            AddPage<SettingsPageModel>(SmartSuiteRes.MenuItemSettings);

            SetSelectedMenuItem(firstPageMode);
        }

        /// <summary>
        /// The added row carries only a title and icon, with no Id or Mode set.
        /// </summary>
        public void AddPageWithIcon<T>(string title, string icon = "", object data = null) where T : FreshBasePageModel
        {
            this.AddPage<T>(title, data);
            _pageIcons.Add(new MenuItem { Title = title, IconSource = icon });
        }

        protected override void CreateMenuPage(string menuPageTitle, string menuIcon = null)
        {
            // Resolves MenuPageModel through FreshMvvm and casts the resulting page to MenuPage so
            // its items and ItemSelected event are reachable.
            var masterPage = (MenuPage) FreshPageModelResolver.ResolvePageModel<MenuPageModel>();
            masterPage.Title = menuPageTitle;
            masterPage.SetMenuItems(_pageIcons);
            masterPage.ItemSelected += (sender, menuItem) =>
            {
                //Previous page not match with selected
                if (!ReferenceEquals(_selectedMenuItem, menuItem))
                {
                    _selectedMenuItem.IsSelected = false;
                    menuItem.IsSelected = true;

                    _selectedMenuItem = menuItem;

                    // A row whose Id has no registered page, such as a mode without privilege,
                    // moves the selection mark but leaves Detail and AppContext.Mode unchanged.
                    if (Pages.ContainsKey(menuItem.Id))
                    {
                        Detail = Pages[menuItem.Id];

                        // Sync and settings rows carry Mode.Message, so selecting them sets
                        // AppContext.Mode to Message.
                        SmartSuite.BL.AppContext.Mode = menuItem.Mode;
                        _logger.Info($"User changed mode to {menuItem.Id}");
                    }
                }

                // The master pane is closed after every tap, whether or not the page changed.
                IsPresented = false;
            };

            Page navigationPage = masterPage;

            // Init passes "hamburgericon", so the menu page gets an icon here; an empty or null
            // icon leaves the page's Icon unset.
            if (!string.IsNullOrEmpty(menuIcon))
            {
                navigationPage.Icon = menuIcon;
            }

            Master = navigationPage;
        }

        public void SetSelectedMenuItem(Mode mode)
        {
            // Takes the first row whose Mode matches; Message is shared by the sync and settings
            // rows, so Mode.Message would pick the sync row.
            _selectedMenuItem = _pageIcons.Where(x => x.Mode == mode).FirstOrDefault();
            _selectedMenuItem.IsSelected = true;
            SmartSuite.BL.AppContext.Mode = mode;
        }
    }
}
