/*
 * Supplies the text, logo and OK command for the screen shown after an authentication or
 * allowed-app setup finishes, reading every message from the shared Common.Engine state at the
 * moment the view asks for it. The OK command hands control to whatever action the engine's
 * completion record holds, and falls back to the menu view when there is none.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using System;
using System.Linq;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class CompleteViewModel
    {
        public string Context
        {
            get {
                // The message is rebuilt from UseOTP on every read, so a value given to the setter
                // is replaced the next time the getter runs.
                if (Common.Engine.UseOTP) _Context = "Two-Factor Authentication setup";
                else _Context = "Password Authentication setup";

                return _Context;
            }
            set { _Context = value; }
        }


        public string CompletContext
        {
            get
            {
                // A path containing "No app" means no app was chosen, so only the result of the
                // authentication setup is reported.
                if (Common.Engine.AllwodAppInfo.FileFullPath.Contains("No app"))
                {
                    if (Common.Engine.UseOTP) _CompletContext = "Two-Factor Authentication setup has completed.";
                    else _CompletContext = "Password Authentication setup has completed.";

                    return _CompletContext;
                }

                // Any ActionState other than Add is reported as an unregistration.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Add)
                {
                    var path = Common.Engine.AllwodAppInfo.FileFullPath;
                    var fileName = System.IO.Path.GetFileName(path);
                    var fileDisplay = fileName;
                    // Keeps only the last 16 characters so long names fit; for example
                    // "VeryLongApplicationName.exe" (27 characters) shows as
                    // "...licationName.exe".
                    if (fileName.Length > 16)
                        fileDisplay = "..." + fileName.Substring(fileName.Length - 16);

                    _CompletContext = "\"" + fileDisplay + "\" is registered to allowed apps.";
                }
                else
                {
                    var path = Common.Engine.AllwodAppInfo.FileFullPath;
                    var fileName = System.IO.Path.GetFileName(path);
                    var fileDisplay = fileName;
                    if (fileName.Length > 16)
                        fileDisplay = "..." + fileName.Substring(fileName.Length - 16);

                    _CompletContext = "\"" + fileDisplay + "\" is unregistered from allowed apps.";
                }
                return _CompletContext;
            }
            set { _CompletContext = value; }
        }

        public string LogoImage { get => Common.LogoImage; }

        string _Context = "Two-Factor Authentication setup";
        string _CompletContext = "Two-Factor Authentication setup has completed.";
        public CompleteViewModel()
        {
        }

        public ICommand ClickCommand_OK
        {
            get
            {
                // A new command object is created each time this property is read.
                return new CommandBase(BtnClick_OK);
            }
        }

        private void BtnClick_OK(object obj)
        {
            // The screen that led here may have left its own action; otherwise back to the menu.
            if (Common.Engine.Completed.OKAction != null)
                Common.Engine.Completed.OKAction();
            else
                Common.Engine.MainViewState = MainViewStates.MenuView;
        }
    }
}
