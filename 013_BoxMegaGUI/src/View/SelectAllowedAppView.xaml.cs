/*
 * Code-behind for the allowed-app list, which sorts by the clicked column header. Two
 * dictionaries, keyed by localized header text, hold each column's current direction and its bound
 * property name. A header click flips that direction and re-sorts the default collection view. On
 * load, the view is handed to the ProcessSelectedWindowViewModel for filtering and sorted by app
 * name; on unload, the view model's reference is cleared.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BoxMegaGUI.ViewModel;
using GartaNo.Util;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// SelectAllowedAppView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SelectAllowedAppView : UserControl
    {
        /// <summary>
        /// The default view over listView.ItemsSource, set in UserControl_Loaded; Sort needs it to
        /// be set first.
        /// </summary>
        private CollectionView dataView = null;
        /// <summary>
        /// Holds the direction each column used last. Every column starts Ascending and the first
        /// click flips it, so a first click on Hash sorts Descending.
        /// </summary>
        private Dictionary<string, ListSortDirection> _dicSort = new Dictionary<string, ListSortDirection>();
        private Dictionary<string, string> _dicProperty = new Dictionary<string, string>();
        
        public SelectAllowedAppView()
        {
            InitializeComponent();

            // Keys are the localized header strings that are matched against Column.Header on
            // click. Two equal strings would make Add throw.
            _dicSort.Add(Common.GetResString("Header_App_Name"), ListSortDirection.Ascending);
            _dicSort.Add(Common.GetResString("Header_Hash"), ListSortDirection.Ascending);
            _dicSort.Add(Common.GetResString("Header_App_Path"), ListSortDirection.Ascending);
            _dicSort.Add(Common.GetResString("Header_Desc"), ListSortDirection.Ascending);

            _dicProperty.Add(Common.GetResString("Header_App_Name"), "AppFileName");
            _dicProperty.Add(Common.GetResString("Header_Hash"), "Hash");
            _dicProperty.Add(Common.GetResString("Header_App_Path"), "Path");
            _dicProperty.Add(Common.GetResString("Header_Desc"), "Desc");
        }

        private void ListView_Click(object sender, RoutedEventArgs e)
        {
            var column = e.OriginalSource as GridViewColumnHeader;
            if (column == null) return;
            if (column.Role == GridViewColumnHeaderRole.Padding) return;

            // The header text must match a key exactly; any other header falls through these
            // checks and leaves the order unchanged.
            string headerName = (((GridViewColumnHeader)e.OriginalSource).Column.Header.ToString());
            if (_dicSort.ContainsKey(headerName) == false) return;
            if (_dicProperty.ContainsKey(headerName) == false) return;

            var sort = _dicSort[headerName];

            // The new direction is stored back before sorting, so the next click reverses it.
            sort = sort == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

            _dicSort[headerName] = sort;

            var property = _dicProperty[headerName];

            CyraVan.Debug(string.Format("ClickHeader. HeaderName=[{0}], Property=[{1}], Sort=[{2}]", headerName, property, sort));

            Sort(property, sort);
        }

        private void Sort(string header, ListSortDirection listSortDirection)
        {
            // Clearing first keeps a single sort key, so the previous column's order is not kept
            // as a tie-breaker.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(header, listSortDirection);
            bool isCanSort = dataView.CanSort;
            CyraVan.Debug(string.Format("Sort isCanSort= [{0}]--> {1} {2}", isCanSort, header, listSortDirection));

            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }
        private void listView_SourceUpdated(object sender, DataTransferEventArgs e)
        {

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            dataView = (CollectionView)CollectionViewSource.GetDefaultView(listView.ItemsSource);          

            ProcessSelectedWindowViewModel vm = this.DataContext as ProcessSelectedWindowViewModel;
    
            vm.SetFilterView(dataView);

            // The initial sort uses the stored Ascending direction without flipping it.
            var column = Common.GetResString("Header_App_Name");
            Sort(_dicProperty[column], _dicSort[column]);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ProcessSelectedWindowViewModel vm = this.DataContext as ProcessSelectedWindowViewModel;
            if (vm != null)
            {
                vm.SetFilterView(null);
            }
        }
    }
}
