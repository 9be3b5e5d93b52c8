/*
 * Four Explorer icon overlay handlers, built on SharpShell, each mark a file with a different
 * state icon. Each handler's CanShowOverlay skips directories and paths whose mount agent type is
 * None, then reads lock details from Common.Instance.GrpCtrl.IsLocked for the path. The conditions
 * do not overlap: Lock and MineLock need bAccessFile false, Access needs it true, and Coauthor
 * needs a file that is neither locked nor an access file. Any exception is logged and the handler
 * returns false, so no overlay is drawn.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpIconOverlayHandler;
using SharpShell.Interop;
using System.Windows.Forms;

namespace BoxShellExtension
{
	/// <summary>
	/// 锁图标
	/// </summary>
	[ComVisible(true)]
	public class FilingCloud_1Lock : SharpIconOverlayHandler
	{
		protected override int GetPriority()
		{
			// All four handlers return the same value, 90, so which icon appears depends on their
			// non-overlapping conditions rather than on priority.
			return 90;
		}

		protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
        {
			try
            {
				// Directories are masked out first, so only files ever get a lock-state overlay.
				if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
				{
					return false;
				}
				if (Common.Instance.GetClientType(path) == Common.MountAgentType.None)
				{
					return false;
				}

				Model.FileInfoModel FileInfo = Common.Instance.GrpCtrl.IsLocked(path);
				// Example: if the file is locked by owner 7 and the current UserID is 3, and
				// bAccessFile is false, this icon shows; if UserID were 7, MineLock would show
				// instead.
				if (FileInfo.bLocked && Common.Instance.BoxSetInfo.UserID != FileInfo.OwnerID && !FileInfo.bAccessFile)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				// Any failure in the lookups ends here and falls through to false, so the file
				// shows no overlay instead of a broken one.
				Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, ex.ToString());
			}
			return false;
		}

		protected override Icon GetOverlayIcon()
		{
			return Properties.Resources.LockFile;
		}
	}

	/// <summary>
	/// 自己锁定的图标
	/// </summary>
	[ComVisible(true)]
	public class FilingCloud_2MineLock : SharpIconOverlayHandler
	{
		protected override int GetPriority()
		{
			return 90;
		}

		protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
		{
			try
			{
				if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
				{
					return false;
				}
				if (Common.Instance.GetClientType(path) == Common.MountAgentType.None)
				{
					return false;
				}

				Model.FileInfoModel FileInfo = Common.Instance.GrpCtrl.IsLocked(path);
				// This is the same test as in the other-user lock handler, except that the owner
				// must equal the current user.
				if (FileInfo.bLocked && Common.Instance.BoxSetInfo.UserID == FileInfo.OwnerID && !FileInfo.bAccessFile)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, ex.ToString());
			}
			return false;
		}

		protected override Icon GetOverlayIcon()
		{
			return Properties.Resources.MineLockFile;
		}
	}

	/// <summary>
	/// 锁有权限图标
	/// </summary>
	[ComVisible(true)]
	public class FilingCloud_3Access : SharpIconOverlayHandler
	{
		protected override int GetPriority()
		{
			return 90;
		}

		protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
		{
			try
			{
				if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
				{
					return false;
				}
				if (Common.Instance.GetClientType(path) == Common.MountAgentType.None)
				{
					return false;
				}

				Model.FileInfoModel FileInfo = Common.Instance.GrpCtrl.IsLocked(path);
				// Lock state is not checked here, so any access file gets this icon; the two lock
				// handlers reject such files.
				if (FileInfo.bAccessFile)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, ex.ToString());
			}
			return false;
		}

		protected override Icon GetOverlayIcon()
		{
			return Properties.Resources.AccessFile;
		}
	}

	/// <summary>
	/// 共同编辑图标
	/// </summary>
	[ComVisible(true)]
	public class FilingCloud_4Coahthor : SharpIconOverlayHandler
	{
		protected override int GetPriority()
		{
			return 90;
		}

		protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
		{
			try
			{
				if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
				{
					return false;
				}
				// Mini-type mounts are excluded as well as None, so coauthor marks appear only on
				// other mount types.
				if (Common.Instance.GetClientType(path) == Common.MountAgentType.Mini || Common.Instance.GetClientType(path) == Common.MountAgentType.None)
				{
					return false;
				}

				Model.FileInfoModel FileInfo = Common.Instance.GrpCtrl.IsLocked(path);
				// Locked or access files are left to the other handlers, so the coauthor icon
				// never competes with theirs.
				if (FileInfo.bAccessFile || FileInfo.bLocked)
				{
					return false;
				}

				// The coauthor lookup runs only after the lock checks pass, and its result is
				// stored on the FileInfo returned by IsLocked.
				FileInfo.CoauthorInfo = Common.Instance.GrpCtrl.IsCoauthorFile(path);
				if (FileInfo.CoauthorInfo.bCoauthorfile)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, ex.ToString());
			}
			return false;
		}

		protected override Icon GetOverlayIcon()
		{
			return Properties.Resources.CoauthorFile;
		}
	}
}
