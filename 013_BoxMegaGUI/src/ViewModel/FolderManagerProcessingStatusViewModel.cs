/*
 * Shows the progress of a folder operation (create folder, rename, delete, copy, move, upload or
 * download) that the shared Common.Engine.FolderManagerProcessingModel runs, for a popup bound to
 * this view model. The constructor picks a title from the popup type on a background task,
 * subscribes to the model's start, progress, completed and error events, and starts the process.
 * The handlers turn the model's counters and the current item's result into WorkTitle, WorkInfo
 * and WorkStatus text. The completed handler removes all four subscriptions and fixes the final
 * counts. The OK command closes the popup only once the model has left the Start, Ing and Error
 * states.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
	/// <summary>
	/// 폴더 관리 처리 상태 뷰모델
	/// </summary>
	public class FolderManagerProcessingStatusViewModel : ViewModelBase
	{
		/// <summary>
		/// Returns the engine-wide processing model; the rest of the class reads
		/// Common.Engine.FolderManagerProcessingModel directly, so both reach the same object at
		/// the time of access.
		/// </summary>
		public FolderManagerProcessingModel ProcessModel => Common.Engine.FolderManagerProcessingModel;

		/// <summary>
		/// Set by the first progress event so WorkTitle switches to the processing text once per
		/// run.
		/// </summary>
		private bool _isIng = false;
		/// <summary>
		/// Set by the completed handler; progress events that arrive afterwards return early so
		/// they cannot overwrite the final status.
		/// </summary>
		private bool _isCompleted = false;
		private bool _isCompletedWork = false;
		/// <summary>
		/// 0 for CreateFolder and Rename, 1 for every other popup type; assigned in
		/// InitializeViewModel.
		/// </summary>
		private int _viewType = 0;
		private string _BtnLabel_OK = Common.GetResString("Button_OK");
		private string _Title = "";
		private string _WorkTitle = "";
		private string _WorkEorrorLabel = "";
		private string _WorkEorrorMsg = "";
		private string _WorkInfo = "";
		private string _WorkStatus = "";

		public FolderManagerProcessingStatusViewModel()
		{
			// Initialization runs on a thread-pool thread, so the constructor returns before the
			// title is set and before the process starts, and the property setters raise
			// PropertyChanged from that thread.
			Task.Run(() =>
			{
				InitializeViewModel();
			});
		}

		~FolderManagerProcessingStatusViewModel()
		{

		}

		/// <summary>
		/// 묶음 처리 상태 뷰모델 초기화
		/// </summary>
		public void InitializeViewModel()
		{
			GartaNo.Util.CyraVan.Trace("Enter");

			try
			{
				// Defaults to 1 and only CreateFolder and Rename switch it to 0; a popup type
				// matching no branch leaves Title empty.
				ViewType = 1;
				var type = Common.Engine.FolderManagerPopupModel.PopupType;
				var sb = new StringBuilder();

				if (type == POPUP_TYPE.CreateFolder)
				{
					ViewType = 0;
					Title = Common.GetResString("Label_Create_Folder");
				}
				else if (type == POPUP_TYPE.Rename)
				{
					ViewType = 0;
					Title = Common.GetResString("Label_Rename");
				}
				else if (type == POPUP_TYPE.Delete)
				{
					Title = Common.GetResString("Label_Delete");
				}
				else if (type == POPUP_TYPE.Copy)
				{
					Title = Common.GetResString("Label_Copy");
				}
				else if (type == POPUP_TYPE.Move)
				{
					Title = Common.GetResString("Label_Move");
				}
				else if (type == POPUP_TYPE.Upload || type == POPUP_TYPE.Upload_File)
				{
					Title = Common.GetResString("Label_Upload");
				}
				else if (type == POPUP_TYPE.Download)
				{
					Title = Common.GetResString("Label_Download");
				}

				// This ready text stays until the start event replaces it.
				WorkTitle = Common.GetResString("Msg_Ready_State");
				WorkInfo = string.Empty;

				//----> Event 설정
				Common.Engine.FolderManagerProcessingModel.OnProcessingStart -= FolderManagerProcessingModel_OnProcessingStart;
				// Removing each handler before adding it keeps a single subscription per handler
				// on the shared model, even if this public method runs again.
				Common.Engine.FolderManagerProcessingModel.OnProcessingStart += FolderManagerProcessingModel_OnProcessingStart;

				Common.Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
				Common.Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;

				Common.Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
				Common.Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;

				Common.Engine.FolderManagerProcessingModel.OnProcessing -= FolderManagerProcessingModel_OnProcessing;
				Common.Engine.FolderManagerProcessingModel.OnProcessing += FolderManagerProcessingModel_OnProcessing;

				// Flags are reset before StartProcess so this run's events are handled instead of
				// being skipped as already completed.
				_isIng = false;
				_isCompleted = false;

				// Started only after every subscription is in place, so start and progress events
				// raised by this run reach the handlers.
				Common.Engine.FolderManagerProcessingModel.StartProcess();
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, leaving the popup with whatever text was
				// already set.
				GartaNo.Util.CyraVan.Exception(ex.ToString());
			}
			finally
			{

			}

			GartaNo.Util.CyraVan.Trace("Leave");
		}

		private void FolderManagerProcessingModel_OnProcessing(object sender, GartaNo.Util.NMEventArgs e)
		{
			GartaNo.Util.CyraVan.Trace("Enter");

			if (_isCompleted)
			{
				GartaNo.Util.CyraVan.Trace("Leave");
				return;
			}

			// The start, progress and completed handlers all call Reset on the explorer's
			// LockMonitor.
			Common.Engine.MegaExplorer.LockMonitor.Reset();

			// The type-specific branches below read Src, Target and FileType from this result.
			var value = e.Data as GartaNo.Util.NMFileResult;

			if (!_isIng)
			{
				_isIng = true;
				WorkTitle = Common.GetResString("Msg_Processing_State");
			}

			POPUP_TYPE type = Common.Engine.FolderManagerPopupModel.PopupType;

			// Counts are shown only for multi-item operations; for CreateFolder and Move, WorkInfo
			// keeps the text set by the start handler.
			if (type != POPUP_TYPE.CreateFolder
			&& type != POPUP_TYPE.Rename
			&& type != POPUP_TYPE.Move)
			{
				NMFolderMangerWorkInfo workInfo = Common.Engine.FolderManagerProcessingModel.WorkInfo;
				StringBuilder sb = new StringBuilder();

				int cnt = workInfo.Completed_Dir + workInfo.Completed_File;
				int total = workInfo.Totoal_Dir + workInfo.Totoal_File;

				// With 2 of 5 items done (2 folders, 3 files) this gives "Progress :  2 / 5 (
				// Folder : 2, File : 3 )" in the resource wording; until something completes, only
				// the totals are listed.
				if (cnt > 0 && total > 0)
				{
					sb.Append(string.Format("{0} :  ", Common.GetResString("Label_Progress")));
					string ful = string.Format("{0} / {1}", cnt, total);
					sb.Append(ful);
					sb.Append(" ( ");
					if (workInfo.Totoal_Dir > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_Folder"), workInfo.Totoal_Dir));
						if (workInfo.Totoal_File > 0) sb.Append(", ");
					}
					if (workInfo.Totoal_File > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_File"), workInfo.Totoal_File));
					}
					sb.Append(" )");
				}
				else
				{
					if (workInfo.Totoal_Dir > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_Folder"), workInfo.Totoal_Dir));
						if (workInfo.Totoal_File > 0) sb.Append(", ");
					}
					if (workInfo.Totoal_File > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_File"), workInfo.Totoal_File));
					}
				}

				WorkInfo = sb.ToString();
			}

			StringBuilder sbWorkInfo = new StringBuilder();

			if (type == POPUP_TYPE.CreateFolder)
			{
				// Src is shown under the create-position label and Target as the new folder name.
				string azT1 = string.Format("{0} : {1}", Common.GetResString("Label_Target_Position_Create"), value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_FolderName"), value.Target);
				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.Append(azT2);
			}
			else if (type == POPUP_TYPE.Rename)
			{
				string azT1 = string.Format("{0} : {1}", Common.GetResString("Label_Rename_Before"), value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_Rename_After"), value.Target);
				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.Append(azT2);
			}
			else if (type == POPUP_TYPE.Delete)
			{
				// Delete reads only Target: its file name on the first line and its directory on
				// the second.
				string azT1 = string.Format("{0} {1}: {2}",
					Common.GetResString("Label_Delete"),
					value.FileType == GartaNo.Util.PathType.File ? Common.GetResString("Label_File") : Common.GetResString("Label_Folder"),
					System.IO.Path.GetFileName(value.Target));
				string path = System.IO.Path.GetDirectoryName(value.Target);
				string azT2 = string.Format("{0}: {1}", Common.GetResString("Label_Position"), path);
				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.Append(azT2);
			}
			else if (type == POPUP_TYPE.Copy)
			{
				// Copy, Move, Upload and Download share one layout: the item name from Src, a
				// blank line, Src's directory, then Target's directory; only the last label
				// differs.
				string azT1 = string.Format("{0} {1} : {2}",
					Common.GetResString("Label_Target"),
					value.FileType == GartaNo.Util.PathType.File ? Common.GetResString("Label_File") : Common.GetResString("Label_Folder"),
					System.IO.Path.GetFileName(value.Src));
				string srcPath = System.IO.Path.GetDirectoryName(value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_Source_Position"), srcPath);
				string target = System.IO.Path.GetDirectoryName(value.Target);
				string azT3 = string.Format("{0} : {1}", Common.GetResString("Label_Target_Position_Copy"), target);
				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.AppendLine();
				sbWorkInfo.AppendLine(azT2);
				sbWorkInfo.Append(azT3);
			}
			else if (type == POPUP_TYPE.Move)
			{
				string azT1 = string.Format("{0} {1} : {2}",
					Common.GetResString("Label_Target"),
					value.FileType == GartaNo.Util.PathType.File ? Common.GetResString("Label_File") : Common.GetResString("Label_Folder"),
					System.IO.Path.GetFileName(value.Src));

				string srcPath = System.IO.Path.GetDirectoryName(value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_Source_Position"), srcPath);
				string path = System.IO.Path.GetDirectoryName(value.Target);
				string azT3 = string.Format("{0} : {1}", Common.GetResString("Label_Target_Position_Move"), path);

				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.AppendLine();
				sbWorkInfo.AppendLine(azT2);
				sbWorkInfo.Append(azT3);

			}
			else if (type == POPUP_TYPE.Upload || type == POPUP_TYPE.Upload_File)
			{
				string azT1 = string.Format("{0} {1} : {2}",
					Common.GetResString("Label_Target"),
					value.FileType == GartaNo.Util.PathType.File ? Common.GetResString("Label_File") : Common.GetResString("Label_Folder"),
					System.IO.Path.GetFileName(value.Src));

				string srcPath = System.IO.Path.GetDirectoryName(value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_Source_Position"), srcPath);
				string path = System.IO.Path.GetDirectoryName(value.Target);
				string azT3 = string.Format("{0} : {1}", Common.GetResString("Label_Target_Position_Upload"), path);

				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.AppendLine();
				sbWorkInfo.AppendLine(azT2);
				sbWorkInfo.Append(azT3);

			}
			else if (type == POPUP_TYPE.Download)
			{
				string azT1 = string.Format("{0} {1} : {2}",
					Common.GetResString("Label_Target"),
					value.FileType == GartaNo.Util.PathType.File ? Common.GetResString("Label_File") : Common.GetResString("Label_Folder"),
					System.IO.Path.GetFileName(value.Src));

				string srcPath = System.IO.Path.GetDirectoryName(value.Src);
				string azT2 = string.Format("{0} : {1}", Common.GetResString("Label_Source_Position"), srcPath);
				string path = System.IO.Path.GetDirectoryName(value.Target);
				string azT3 = string.Format("{0} : {1}", Common.GetResString("Label_Target_Position_Download"), path);

				sbWorkInfo.AppendLine(azT1);
				sbWorkInfo.AppendLine();
				sbWorkInfo.AppendLine(azT2);
				sbWorkInfo.Append(azT3);
			}

			// Replaced on every event, so it always describes the item most recently reported.
			WorkStatus = sbWorkInfo.ToString();

			GartaNo.Util.CyraVan.Trace("Leave");
		}

		/// <summary>
		/// Subscribed but empty; the error text is built in the completed handler from WorkInfo.
		/// </summary>
		private void FolderManagerProcessingModel_OnProcessingError(object sender, GartaNo.Util.NMEventArgs e)
		{
		}

		private void FolderManagerProcessingModel_OnProcessingCompleted(object sender, GartaNo.Util.NMEventArgs e)
		{
			// Set first, so any progress event handled after this point returns early.
			_isCompleted = true;

			StringBuilder sb = new StringBuilder();

			Common.Engine.MegaExplorer.LockMonitor.Reset();

			// 이벤트 제거
			Common.Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
			// After this the model's events no longer reach this instance; only another
			// InitializeViewModel call subscribes again.
			Common.Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
			Common.Engine.FolderManagerProcessingModel.OnProcessingStart -= FolderManagerProcessingModel_OnProcessingStart;
			Common.Engine.FolderManagerProcessingModel.OnProcessing -= FolderManagerProcessingModel_OnProcessing;

			NMFolderMangerWorkInfo workInfo = Common.Engine.FolderManagerProcessingModel.WorkInfo;

			// The error path builds two lines: a generic message, then "# " followed by the
			// trimmed ErrorMsg.
			if (workInfo.IsTermination_Due_ToErrro)
			{
				WorkTitle = Common.GetResString("Msg_ErrorWhileWorking_State");
				sb.AppendLine(Common.GetResString("Msg_ErrorOccurred"));
				sb.Append(string.Format("# {0}", workInfo.ErrorMsg.Trim()));
				WorkEorrorMsg = sb.ToString();
			}
			else
			{
				WorkTitle = Common.GetResString("Msg_Completed_State");
			}

			POPUP_TYPE type = Common.Engine.FolderManagerPopupModel.PopupType;

			if (type != POPUP_TYPE.CreateFolder
			&& type != POPUP_TYPE.Rename
			&& type != POPUP_TYPE.Move)
			{
				sb.Clear();

				int cnt = workInfo.Completed_Dir + workInfo.Completed_File;
				int total = workInfo.Totoal_Dir + workInfo.Totoal_File;

				// On success the shown count is forced to the total, so 4 / 5 is displayed as 5 /
				// 5; after an error the real partial count stays.
				if (!workInfo.IsTermination_Due_ToErrro)
				{
					if (cnt != total)
					{
						cnt = total;
					}
				}

				// When the total is zero, nothing is appended and WorkInfo becomes an empty
				// string.
				if (cnt > 0 && total > 0)
				{
					sb.Append(string.Format("{0} :  ", Common.GetResString("Label_Progress")));
					string ful = string.Format("{0} / {1}", cnt, total);
					sb.Append(ful);
					sb.Append(" ( ");
					if (workInfo.Totoal_Dir > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_Folder"), workInfo.Totoal_Dir));
						if (workInfo.Totoal_File > 0) sb.Append(", ");
					}
					if (workInfo.Totoal_File > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_File"), workInfo.Totoal_File));
					}
					sb.Append(" )");
				}
				else
				{
					if (workInfo.Totoal_Dir > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_Folder"), workInfo.Totoal_Dir));
						if (workInfo.Totoal_File > 0) sb.Append(", ");
					}
					if (workInfo.Totoal_File > 0)
					{
						sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_File"), workInfo.Totoal_File));
					}
				}

				WorkInfo = sb.ToString();
			}
		}

		private void FolderManagerProcessingModel_OnProcessingStart(object sender, GartaNo.Util.NMEventArgs e)
		{
			// Detaches itself, so the start text is applied once per subscription.
			Common.Engine.FolderManagerProcessingModel.OnProcessingStart -= FolderManagerProcessingModel_OnProcessingStart;

			Common.Engine.MegaExplorer.LockMonitor.Reset();

			WorkTitle = Common.GetResString("Msg_Start_State");

			POPUP_TYPE type = Common.Engine.FolderManagerPopupModel.PopupType;
			// Counts come from the event's data here, not from the model's WorkInfo property used
			// by the other handlers.
			NMFolderMangerWorkInfo workInfo = e.Data as NMFolderMangerWorkInfo;
			StringBuilder sb = new StringBuilder();

			if (workInfo.Totoal_Dir > 0)
			{
				sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_Folder"), workInfo.Totoal_Dir));
				// The inner test repeats the outer one, so whenever there are folders a line break
				// follows them and folders and files go on separate lines, unlike the one-line
				// progress format.
				if (workInfo.Totoal_Dir > 0) sb.AppendLine();
			}
			if (workInfo.Totoal_File > 0)
			{
				sb.Append(string.Format("{0} : {1}", Common.GetResString("Label_File"), workInfo.Totoal_File));
			}

			// For None and Rename, WorkInfo keeps its earlier value (empty after initialization).
			if (type != POPUP_TYPE.None && type != POPUP_TYPE.Rename)
			{
				WorkInfo = sb.ToString();
			}
		}

		/// <summary>
		/// The getter creates a new CommandBase each time it is read.
		/// </summary>
		public ICommand Cmd_OK => new CommandBase(OnCmd_OK);
		private void OnCmd_OK(object obj)
		{
			// While the model is in Start, Ing or Error, OK only warns and leaves the popup open.
			if (Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Start ||
				Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Ing ||
				Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Error)
			{
				// The message box is posted through Common.RunUI from a task, so the command
				// returns without waiting for the dialog.
				Task.Run(() =>
				{
					Common.RunUI(() =>
					{
						MessageBox.Show(Common.GetResString("Msg_Warnnig_Processing"), Common.GetResString("MainTitle"), MessageBoxButton.OK);
					});
				});

				return;
			}

			// The model is told the user confirmed (with an empty string) before the popup state
			// is cleared and the popup is hidden.
			Common.Engine.FolderManagerProcessingModel.FireConfirm_ProcessCompleted(string.Empty);

			Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.None;
			Engine.IsShowPopup = false;
		}

		/// <summary>
		/// Each setter returns early when the value is unchanged, so PropertyChanged fires only on
		/// a real change.
		/// </summary>
		public bool IsCompletedWork { get => _isCompletedWork; set { if (_isCompletedWork == value) return; _isCompletedWork = value; OnPropertyChanged(nameof(IsCompletedWork)); } }
		public int ViewType { get => _viewType; set { if (_viewType == value) return; _viewType = value; OnPropertyChanged(nameof(ViewType)); } }
		public string BtnLabel_OK { get => _BtnLabel_OK; set { if (_BtnLabel_OK == value) return; _BtnLabel_OK = value; OnPropertyChanged(nameof(BtnLabel_OK)); } }
		public string Title { get => _Title; set { if (_Title == value) return; _Title = value; OnPropertyChanged(nameof(Title)); } }
		public string WorkTitle { get => _WorkTitle; set { if (_WorkTitle == value) return; _WorkTitle = value; OnPropertyChanged(nameof(WorkTitle)); } }
		public string WorkEorrorLabel { get => _WorkEorrorLabel; set { if (_WorkEorrorLabel == value) return; _WorkEorrorLabel = value; OnPropertyChanged(nameof(WorkEorrorLabel)); } }
		public string WorkEorrorMsg { get => _WorkEorrorMsg; set { if (_WorkEorrorMsg == value) return; _WorkEorrorMsg = value; OnPropertyChanged(nameof(WorkEorrorMsg)); } }
		public string WorkInfo { get => _WorkInfo; set { if (_WorkInfo == value) return; _WorkInfo = value; OnPropertyChanged(nameof(WorkInfo)); } }
		public string WorkStatus { get => _WorkStatus; set { if (_WorkStatus == value) return; _WorkStatus = value; OnPropertyChanged(nameof(WorkStatus)); } }
	}
}
