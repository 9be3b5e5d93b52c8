using System.Windows.Controls;

namespace Box.View
{
    /// <summary>
    /// AgentInfoView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AgentInfoView : UserControl
    {
        /// <summary>
        /// Shows only its XAML layout; no logic is defined here.
        /// </summary>
        public AgentInfoView()
        {
            InitializeComponent();
        }
    }
}
