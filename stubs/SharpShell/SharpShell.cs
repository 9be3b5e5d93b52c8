// Stand-in for SharpShell, the framework that registers .NET shell extensions with Explorer and
// turns Explorer's COM calls (IShellExtInit, IContextMenu, IShellIconOverlayIdentifier) into the
// members the Explorer extensions 002 and 005 override. Here a host (examples/ShellHost, the tests)
// makes Explorer's calls through the public members below.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        Class,
        AllFiles,
        Directory,
        DirectoryBackground,
    }

    /// <summary>
    /// Where the server is registered: a kind of shell object, or named classes (the real SharpShell
    /// registers it; this stand-in does not).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
        }
    }
}

namespace SharpShell.Interop
{
    /// <summary>
    /// The Win32 file attribute bits, as Explorer passes them (the same values as FileAttributes).
    /// </summary>
    [Flags]
    public enum FILE_ATTRIBUTE : uint
    {
        FILE_ATTRIBUTE_DIRECTORY = 0x10,
    }
}

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        /// <summary>
        /// The selected items; empty for a click on a folder background.
        /// </summary>
        public IEnumerable<string> SelectedItemPaths { get; private set; } = new string[0];

        /// <summary>
        /// The folder whose background was clicked.
        /// </summary>
        public string FolderPath { get; private set; }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// IShellExtInit.Initialize: Explorer hands over the folder and the selection.
        /// </summary>
        public void Initialize(string folderPath, IEnumerable<string> selectedItemPaths)
        {
            FolderPath = folderPath;
            SelectedItemPaths = selectedItemPaths.ToList();
        }

        /// <summary>
        /// IContextMenu.QueryContextMenu: the items Explorer adds to its menu (none when the
        /// server declines). A click on an item (InvokeCommand) runs its Click handlers.
        /// </summary>
        public ContextMenuStrip QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : new ContextMenuStrip();
        }
    }
}

namespace SharpShell.SharpIconOverlayHandler
{
    public abstract class SharpIconOverlayHandler
    {
        protected abstract int GetPriority();

        protected abstract bool CanShowOverlay(string path, SharpShell.Interop.FILE_ATTRIBUTE attributes);

        protected abstract Icon GetOverlayIcon();

        /// <summary>
        /// IShellIconOverlayIdentifier.IsMemberOf: whether Explorer draws the overlay on this item.
        /// </summary>
        public bool IsMemberOf(string path, SharpShell.Interop.FILE_ATTRIBUTE attributes)
        {
            return CanShowOverlay(path, attributes);
        }

        /// <summary>
        /// IShellIconOverlayIdentifier.GetOverlayInfo: the icon drawn.
        /// </summary>
        public Icon GetOverlayInfo()
        {
            return GetOverlayIcon();
        }
    }
}
