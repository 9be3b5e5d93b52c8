using System.Windows.Input;

namespace BoxShellExtension.View
{
    /// <summary>
    /// The tag entry window of Tag_Add, bound to CreateTagViewModel.
    /// </summary>
    public partial class CreateTagWindow
    {
        public CreateTagWindow()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += new MouseButtonEventHandler((o, e) => DragMove());
        }
    }
}
