using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace Box
{
    /// <summary>
    /// A helper class for allowing non-explorer windows to support OLE drag'n'drop.
    ///</summary>
    /// <remarks>
    /// This code is based on the following article: http://www.microsoft.com/msdn/msdnmag/issues/0900/dragdrop/
    /// </remarks>
    public static class DropTargetEnabler
    {
        /// <summary>
        /// Enables support for OLE drag'n'drop on the given window.
        /// </summary>
        public static void EnableWindowAsDropTarget(Window window)
        {
            // The drop target is registered once the window has loaded and owns a handle.
            window.Loaded += HandleWindowLoaded;
        }

        private static void HandleWindowLoaded(object sender, RoutedEventArgs e)
        {
            var window = sender as Window;
            // The handle only exists after load, which is why registration waits for the Loaded
            // event.
            var windowHandle = new WindowInteropHelper(window).Handle;
            InvokeRegisterDropTarget(windowHandle);
            EnsureRevokeDropTargetGetsCalled(windowHandle);
        }

        private static void InvokeRegisterDropTarget(IntPtr windowHandle)
        {
            // RegisterDropTarget is a non-public static member of WPF DragDrop, reached by
            // reflection because no public call registers a bare window handle.
            MethodInfo RegisterDropTargetMethod = typeof(DragDrop).GetMethod("RegisterDropTarget", BindingFlags.NonPublic | BindingFlags.Static);
            // A missing member means the framework internals differ, so fail loudly instead of
            // silently losing drops.
            if (RegisterDropTargetMethod == null)
                throw new InvalidOperationException("The EnableWindowAsDropTarget Hack no longer works!");

            RegisterDropTargetMethod.Invoke(null, new object[] { windowHandle });
        }

        private static void EnsureRevokeDropTargetGetsCalled(IntPtr windowHandle)
        {
            var hwndSource = HwndSource.FromHwnd(windowHandle);
            FieldInfo _registeredDropTargetCountField = typeof(HwndSource).GetField("_registeredDropTargetCount", BindingFlags.Instance | BindingFlags.NonPublic);
            if (_registeredDropTargetCountField == null)
                throw new InvalidOperationException("The EnableWindowAsDropTarget hack no longer works!");

            // Raising the private registered drop target count makes HwndSource revoke this
            // registration when it is disposed, pairing it with the register call.
            int oldCount = (int)_registeredDropTargetCountField.GetValue(hwndSource);
            _registeredDropTargetCountField.SetValue(hwndSource, oldCount + 1);
        }
    }
}
