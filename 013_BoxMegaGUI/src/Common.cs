using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using BoxMegaGUI.Model;
using GartaNo.Util;

namespace BoxMegaGUI
{
    /// <summary>
    /// What every screen shares: the one engine, the UI thread, the resource strings and the
    /// registry key of the install.
    /// </summary>
    public static class Common
    {
        public const string RegKey = @"Software\Eldadex\FilingBox MEGA2 v2";
        private const string Logo = "pack://application:,,,/Resources/ImageAll/Common/logo.png";
        private static Dispatcher UI = null;

        public static RegstrCtrl RegCtrl { get; } = new RegstrCtrl();
        public static EngineModel Engine { get; private set; } = null;
        public static string LogoImage { get; private set; } = Logo;

        /// <summary>
        /// Runs on the UI thread before the first window: the models are DependencyObjects and
        /// belong to the thread that builds the engine.
        /// </summary>
        public static void Init()
        {
            UI = Dispatcher.CurrentDispatcher;
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Eldadex\FilingBox Mega\Logs");
            CyraVan.Init("Eldadex", "FilingBox Mega", "Controller", logPath, "info", 7);
            Engine = new EngineModel();
        }

        /// <summary>
        /// One logo serves every product type.
        /// </summary>
        public static void SetLogoImage()
        {
            LogoImage = Logo;
        }

        public static string GetResString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? string.Empty;
        }

        /// <summary>
        /// Synchronous: callers read the result of a message box right after it returns. Before
        /// Init (in tests) it runs the action in place; the Invoke overload is one Mono also has.
        /// </summary>
        public static void RunUI(Action action)
        {
            if (UI == null || UI.CheckAccess())
                action();
            else
                UI.Invoke(DispatcherPriority.Normal, action);
        }
    }
}
