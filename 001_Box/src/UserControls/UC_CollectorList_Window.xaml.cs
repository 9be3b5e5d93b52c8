using System.Windows.Controls;
using System.Windows.Data;
using Box.Model;

namespace Box.UserControls
{
    /// <summary>
    /// The collector (PC management) tab of the main window: the PCs of Common.CollectorData.
    /// </summary>
    public partial class UC_CollectorList_Window : UserControl
    {
        public UC_CollectorList_Window()
        {
            InitializeComponent();
            CollectorListView.ItemsSource = Common.Instance.CollectorData;
        }

        public CollectType_ViewModel SelectedItem
        {
            get { return CollectorListView.SelectedItem as CollectType_ViewModel; }
        }

        public void RefreshList()
        {
            CollectionViewSource.GetDefaultView(CollectorListView.ItemsSource).Refresh();
        }
    }
}
