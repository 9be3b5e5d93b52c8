/*
 * Base view model that records its view window through a lazily created command. CmdLoaded wraps
 * OnCmdLoaded, which stores the command parameter in MyViewWindow only when it is a Window and
 * otherwise keeps the earlier value.
 */
using System.Windows;

namespace GartaNo.ViewModel
{
    using GartaNo.Command;
    public class NMViewModelBase : Model.NMModelBase
    {
        #region Public
        public Window MyViewWindow { get; private set; }
        #endregion

        #region Variables
        NMCommandBase _cmdLoaded;
        #endregion


        #region Properties
        public NMCommandBase CmdLoaded
        {
            get
            {
                // Created on first read and then reused, so every binding to CmdLoaded shares one
                // command instance.
                if (_cmdLoaded == null)
                {
                    _cmdLoaded = new NMCommandBase(OnCmdLoaded);
                }
                return _cmdLoaded;
            }
        }
        #endregion

        #region Method
        void OnCmdLoaded(object viewWindow)
        {
            if (viewWindow != null)
            {
                if (viewWindow is Window)
                {
                    MyViewWindow = (Window)viewWindow;
                }
            }
        }
        #endregion
        public NMViewModelBase() :base()
        {
        }

        ~NMViewModelBase()
        {

        }

    }
}
