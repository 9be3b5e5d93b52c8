/*
 * Code-behind for the folder create or rename dialog; after the XAML loads, a left mouse press on
 * the title bar starts DragMove to drag the window.
 */
using System.Windows;
using System.Windows.Input;

namespace BoxShellExtension.View
{
    /// <summary>
    /// FolderNamingRulesView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FolderNamingRulesView :Window
    {
        public FolderNamingRulesView()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += new MouseButtonEventHandler((o, e) => DragMove());
        }

    }
}
