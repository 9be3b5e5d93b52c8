/*
 * Code-behind for the folder naming rules window: it loads the XAML and makes TitleBar a drag
 * handle for moving the window.
 */
using FBTExt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FBTExt.View
{
    /// <summary>
    /// WindowFolderNamingRules.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FolderNamingRulesView : Window
    {
        public FolderNamingRulesView()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += delegate { this.DragMove(); };
        }
    }
}
