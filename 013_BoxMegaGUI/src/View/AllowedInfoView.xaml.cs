using BoxMegaGUI.Enum;


using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AllowedInfoView : UserControl
    {
        public AllowedInfoView()
        {
            InitializeComponent();               
        }

        #region User Events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnApp.Focus();
            // The four access modes are added in this fixed order the first time the control loads.
            if (this.comboReadOnly.Items.Count > 0) return;
            this.comboReadOnly.Items.Add("ReadOnly");
            this.comboReadOnly.Items.Add("ReadWrite");
            this.comboReadOnly.Items.Add("AddOnly");
            this.comboReadOnly.Items.Add("ReadWriteRv");
        }                
        #endregion          
    }
}
