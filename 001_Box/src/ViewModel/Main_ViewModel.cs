/*
 * View model for the main window. It exposes the selected tab, plus the title logo and colour
 * taken from the shared Common theme, and raises PropertyChanged when the tab changes.
 * Constructing it sets up the tray icon through Common. Tab buttons pass an enum member name as
 * the command parameter, and that name becomes the selected tab.
 */
using Box.Ctrl;
using Box.Model;
using System;
using System.Windows;
using System.Windows.Input;

namespace Box.ViewModel
{
    public class Main_ViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public enum Tab_Enum
        {
            SELECTED_NONE,
            SELECTED_TAB1,
            SELECTED_TAB2,
            SELECTED_TAB3,
            SELECTED_TAB4,
            SELECTED_TAB5,
            SELECTED_TAB6,
        };

        private Tab_Enum _SelectedTab = Tab_Enum.SELECTED_TAB1;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        public Window Main_Window { get; set; } = null;          // 메인윈도우
        
        public Main_ViewModel() 
        {
            InIt();
        }

        public Tab_Enum SelectedTab
        {
            get { return _SelectedTab; }
            set { _SelectedTab = value; OnPropertyChanged("SelectedTab"); }
        }

        /// <summary>
        /// Read from the theme on every get, and no change notice is raised for this property or
        /// the colour.
        /// </summary>
        public string TitleImage { get { return Common.Instance.UIThema.MainLogoImage; } }
        public UIThemaModel.UI_Thema TitleBGColor { get { return Common.Instance.UIThema.Color; } }

        public System.Windows.Input.ICommand TabButtonCommand
        {
            get { return new Box.Model.CommandBase(TabButtonClick); }
        }

        private void TabButtonClick(object obj = null)
        { 
            // Parsing ignores case, so "selected_tab3" selects SELECTED_TAB3. A name that is not
            // in the enum throws instead of changing the tab.
            SelectedTab = (Tab_Enum)Enum.Parse(typeof(Tab_Enum), obj.ToString(), true);
        }

        private void InIt()
        {
            Common.Instance.SettingTrayIcon();
        }
    }
}
