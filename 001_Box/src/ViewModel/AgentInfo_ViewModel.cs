/*
 * Supplies the bindings for an information dialog: the shared title image, a fixed product name
 * and the entry assembly's version, plus an OK command that closes the window held in
 * Common.Instance.InformationWindow.
 */
using System;
using System.Windows;

using System.Windows.Input;
using System.Reflection;

namespace Box.ViewModel
{
    public class AgentInfo_ViewModel : ModelBase
    {

        //로고 이미지
        public String ProductLogo
        {
            get
            {
                return Common.TitleImage;
            }
        }

        // 파일명
        public String OriginalFilename
        {
            get
            {
                return "FilingBox Cloud";
            }
        }

        public String ProductVersion
        {
            get
            {
                // Uses the entry assembly, meaning the executable that started the process, which
                // is not necessarily the assembly containing this view model.
                return Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public AgentInfo_ViewModel()
        {

        }

        // Ok버튼 커맨드
        public ICommand OKCommand
        {
            get
            {
                return (new Model.CommandBase(OKBtnClick));
            }
        }

        private void OKBtnClick(object obj)
        {
            Common.Instance.InformationWindow.Close();
        }

    }
}
