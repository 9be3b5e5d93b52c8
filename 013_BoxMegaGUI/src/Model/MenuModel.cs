/*
 * Models a two-entry tab menu whose items pass their selection events up to the menu.
 * MenuModel.Init builds the items once, wires each item's OnSelected to Model_OnSelected, which
 * raises the menu's own OnSelected with the item as sender, and then selects the first item.
 * Setting SelectedTab unchecks the previous tab and every item with a different header. When the
 * engine's explorer exists and the new tab is the allowed-apps view, it also raises OnSelected for
 * the first item. A click on an item raises its event only when no tab is selected or the selected
 * tab shows a different view type.
 */
using GartaNo.Util;
using System;
using System.Linq;
using System.Windows.Controls;

namespace BoxMegaGUI.Model
{
    public class MenuItemModel : ModelBase
    {
        public string Header { get; set; }
        public event EventHandler<NMEventArgs> OnSelected = null;
        public string ToolTip { get; set; }
        public bool IsCheckedItem
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsCheckedItem");
            }
        }
        /// <summary>
        /// A new CommandBase wrapping Click_Tab is created on every read of this property.
        /// </summary>
        public System.Windows.Input.ICommand Cmd_Click_Tab
        {
            get { return new CommandBase(Click_Tab); }
        }


        private void Click_Tab(object obj)
        {
            // Clicking an item whose view type matches the already selected tab does nothing, so
            // re-clicking the active view raises no event.
            if (Common.Engine.TabMenu.SelectedTab == null ||
                (Common.Engine.TabMenu.SelectedTab != null && ViewType != Common.Engine.TabMenu.SelectedTab.ViewType))
            {
                if (OnSelected != null)
                {
                    // Data carries the check state read before the handlers run.
                    var eargs = new NMEventArgs { Data = _isChecked };
                    bool isOn = (bool)eargs.Data;
                    CyraVan.Debug($"Click_Tab Header=[{Header}] {isOn}");
                    OnSelected(this, eargs);
                    // This writes back the state read before the call, so any change a handler
                    // made to this item's IsCheckedItem is overwritten.
                    IsCheckedItem = isOn;
                }
            }
        }
        /// <summary>
        /// New items default to the allowed-apps view, including the placeholder created for
        /// _selectedTab.
        /// </summary>
        public MenuViewType ViewType { get; set; } = MenuViewType.AllowdedApps;
        private bool _isChecked = false;
    }

    public class MenuModel : ModelBase
    {
        public event EventHandler<NMEventArgs> OnSelected = null;
        public System.Collections.ObjectModel.ObservableCollection<MenuItemModel> TabItems { get; set; }
            = new System.Collections.ObjectModel.ObservableCollection<MenuItemModel>();

        /// <summary>
        /// Starts as a placeholder that is not in TabItems; the first SelectedTab assignment only
        /// unchecks this placeholder.
        /// </summary>
        private MenuItemModel _selectedTab = new MenuItemModel();
        public MenuModel()
        {

        }
        public void Init()
        {
            // Returning early when items exist keeps repeated Init calls from adding duplicate
            // tabs and duplicate handlers.
            if (TabItems.Count > 0) return;
            MenuItemModel temp;

            temp = new MenuItemModel
            {
                Header = Common.GetResString("Menu_Allowed"),
                ToolTip = Common.GetResString("ToolTip_Menu_Allowed"),
                ViewType = MenuViewType.AllowdedApps
            };
            temp.OnSelected += Model_OnSelected;
            TabItems.Add(temp);

            temp = new MenuItemModel
            {
                Header = Common.GetResString("Menu_Folders"),
                ToolTip = Common.GetResString("ToolTip_Menu_Folders"),
                ViewType = MenuViewType.Folders
            };
            temp.OnSelected += Model_OnSelected;
            TabItems.Add(temp);

            // Assigning through the property runs the full selection logic, so the first tab ends
            // up checked and may raise OnSelected.
            SelectedTab = TabItems[0];
        }
        private void Model_OnSelected(object sender, NMEventArgs e)
        {
            if(OnSelected != null)
            {
                OnSelected(sender, e);
            }
        }
        public MenuItemModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                // The new value must not be null, because its IsCheckedItem is set right after.
                if (_selectedTab != null) _selectedTab.IsCheckedItem = false;
                _selectedTab = value;
                _selectedTab.IsCheckedItem = true;
                // Items are matched by Header, so an item sharing the selected tab's header is
                // never unchecked here.
                TabItems.ToList().ForEach(model =>
                {
                    if (model.Header != _selectedTab.Header)
                        model.IsCheckedItem = false;
                });
                OnPropertyChanged("SelectedTab");


                if (Common.Engine != null && Common.Engine.MegaExplorer != null)
                {
                    CyraVan.Debug($"##### SelectedTab {_selectedTab.ViewType}");
                    if (_selectedTab.ViewType == MenuViewType.AllowdedApps)
                    {
                        if (OnSelected != null)
                        {
                            NMEventArgs e = new NMEventArgs();
                            e.Data = false;
                            CyraVan.Debug($"##### OnSelected {TabItems[0].Header}");
                            // The sender is always TabItems[0], whichever allowed-apps item was
                            // assigned, so TabItems must hold at least one item here.
                            OnSelected(TabItems[0], e);
                        }
                    }
                }
            }
        }
    }
}
