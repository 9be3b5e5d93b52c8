/*
 * Code-behind for a folder manager popup. It focuses the input text box on load and selects all
 * its text whenever it gains focus, so typing replaces the current value.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using BoxMegaGUI.ViewModel;


using GrpClient;

using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class FolderManagerPopupView : UserControl
    {
        public FolderManagerPopupView()
        {
            InitializeComponent();            
        }

        #region User Events

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {          
            inputTextBox.Focus();
        }

        #endregion

        #region Control Events

        private void fileListControl_OnSelectedChanged(object sender, RoutedEventArgs e)
        {
           
        }
        #endregion
        private void inputTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // 입력 텍스트박스가 포커스가 잡히는 경우 문자전체를 선택하도록 처리.
            TextBox tb = (sender as TextBox);
            // The as cast yields null for senders that are not a TextBox, and the check skips
            // those.
            if (tb != null)
                tb.SelectAll();
        }
    }
}
