/*
 * Code-behind for the allowed-applications list, bound to the shared engine's AlwApps collection.
 * Clicking an item toggles it as Engine.selectedApp. Removing an item copies its fields into
 * Engine.AllwodAppInfo with the Del action, then switches the main view to OTP or password
 * verification depending on Engine.UseOTP. The revision button opens the revision manager and
 * clears the selection.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AllowAppManagerView : UserControl
    {
        /// <summary>
        /// Reads Common.Engine on every access rather than caching it.
        /// </summary>
        private EngineModel Engine => Common.Engine;

        public AllowAppManagerView()
        {
            InitializeComponent();
            AllowedList.ItemsSource = Engine.AlwApps;
        }

        #region User Events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btn.Focus();
        }

        private void Remove_ButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            // Each row button carries its AllowedInfoModel in Tag. The cast throws if Tag holds
            // anything else.
            var app = (AllowedInfoModel)button.Tag;

            // The app's fields are copied into AllwodAppInfo one by one, alongside the Del action
            // and the app's Uuid.
            Engine.AllwodAppInfo.ActionState = AlwAppMode.Del;
            Engine.AllwodAppInfo.SelectUuid = app.Uuid;
            Engine.AllwodAppInfo.FileFullPath = app.FileFullPath;
            Engine.AllwodAppInfo.Path = app.Path;
            Engine.AllwodAppInfo.Processname = app.Processname;
            Engine.AllwodAppInfo.AccessFolder = app.AccessFolder;
            Engine.AllwodAppInfo.IsReadOnly = app.IsReadOnly;

            // The verification screen is chosen by UseOTP: the OTP-plus-password view if set,
            // otherwise the password-only view.
            if (Engine.UseOTP)
                Engine.MainViewState = MainViewStates.AdminVerify;
            else
                Engine.MainViewState = MainViewStates.AdminVerifyPassword;

            Engine.AppVerificationText = "Allowed app removal";
        }

        private void Revision_ButtonClick(object sender, RoutedEventArgs e)
        {
            Engine.MainViewState = MainViewStates.RevisionManager;
            Engine.selectedApp = null;
        }

        #endregion

        #region Control Events
        private void ListviewItem_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            var app = (AllowedInfoModel)button.Tag;
            // ReferenceEquals compares identity, so clicking the selected item again clears the
            // selection. Clicking any other item selects it, even one with equal values.
            if (!ReferenceEquals(Engine.selectedApp, app))
            {
                Engine.selectedApp = app;
            }
            else
            {
                Engine.selectedApp = null;
            }
        }
        #endregion
    }
}
