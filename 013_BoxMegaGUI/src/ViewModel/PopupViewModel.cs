using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using System.Windows;

namespace BoxMegaGUI.ViewModel
{
    // 팝업창 view model 클래스
    public class PopupViewModel : ViewModelBase
    {
        // 생성자
        public PopupViewModel()
        {
        }
    }
}
