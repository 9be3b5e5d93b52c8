/*
 * Backs the revision history window for one file. Setting SelectedFile loads each revision's
 * version, time, size, user and memo from Common.Instance.GrpCtrl into RevisionListItems. Choosing
 * a row copies its memo into RevisionMemo and enables Open and Restore. The commands act on
 * SelectedFile and the selected row's version number: saving the memo, restoring the file to that
 * revision, or fetching the revision to a local path and opening it on a worker thread with review
 * registration. Each command receives the window as its parameter, for message boxes or for
 * closing.
 */
using BoxShellExtension.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static BoxShellExtension.Ctrl.LogHelper;

namespace BoxShellExtension.ViewModel
{
    public class RevisionViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string info )
        {
            if( null != PropertyChanged )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( info ) );
            }
        }

        #region MemberVariable
        private string _SelectedFile = string.Empty;
        private ObservableCollection<RevisionInfoModel> _RevisionList = new ObservableCollection<RevisionInfoModel>();
        private RevisionInfoModel _SelectedItem;
        private string _RevisionMemo = string.Empty;
        private bool _BtnEditMemoEnable;
        private bool _BtnOpenEnable;
        private bool _BtnRestoreEnable;
        private bool _RevisionMemoEdit;

        #endregion
        public RevisionViewModel()
        {
        }

        #region MemberProperty
        public string Title => LanguageResource.Revision_History;
        public string SubMenuMemo => LanguageResource.Memo;

        public string BtnChange => LanguageResource.Change;
        public string BtnOpen => LanguageResource.Open;
        public string BtnRestore => LanguageResource.Restore;
        public string BtnClose => LanguageResource.Close;

        public string SelectedFileName => $"{LanguageResource.File} : {SelectedFile}";
        public string SelectedFile
        {
            get { return _SelectedFile; }
            set { 
                // The path is stored before loading because SetRevisionListinfo reads SelectedFile
                // for every revision query. The view is notified only after the list is filled.
                _SelectedFile = value;

                SetRevisionListinfo();
                OnPropertyChanged( "SelectedFile" );
            }
        }
        /// <summary>
        /// Replacing the whole collection notifies the view. Items added later rely on
        /// ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<RevisionInfoModel> RevisionListItems
        {
            set { _RevisionList = value;
                OnPropertyChanged( "RevisionListItems" );
            }
            get { return _RevisionList; }
            
        }
        public RevisionInfoModel SelectedItem
        {
            get { return _SelectedItem; }

            set { 
                _SelectedItem = value;
                // A null selection clears the memo box. Open and Restore become enabled on every
                // assignment.
                RevisionMemo = _SelectedItem?.Memo ?? string.Empty;
                BtnOpenEnable = true;
                BtnRestoreEnable = true;
            }
        }
        public string RevisionMemo
        {
            get { return _RevisionMemo; }
            set {
                _RevisionMemo = value;
                OnPropertyChanged("RevisionMemo");
            }
        }
        public bool BtnEditMemoEnable
        {
            get { return _BtnEditMemoEnable; }
            set { _BtnEditMemoEnable = value;
                OnPropertyChanged( "BtnEditMemoEnable" );
            }
        }
        public bool BtnOpenEnable
        {
            get { return _BtnOpenEnable; }
            set {
                _BtnOpenEnable = value;
                OnPropertyChanged( "BtnOpenEnable" );
            }
            
        }
        public bool BtnRestoreEnable
        {
            get { return _BtnRestoreEnable; }
            set { _BtnRestoreEnable = value; 
                OnPropertyChanged( "BtnRestoreEnable" );
            }
        }
        public bool RevisionMemoEdit
        {
            get {
                return _RevisionMemoEdit;
            }
            set {
                _RevisionMemoEdit = value;
                // The edit button is enabled only when a row is selected and the typed memo
                // differs from its saved Memo. For example, saved "v1" and typed "v1a" enable it,
                // and typing "v1" again disables it.
                if( ( null != SelectedItem ) && ( RevisionMemo != SelectedItem.Memo ) )
                {
                    BtnEditMemoEnable = true;
                }
                else
                {
                    BtnEditMemoEnable = false;
                }
            }
        }

        #endregion

        #region CommandProperty
        /// <summary>
        /// Each read creates a new CommandBase. None has a canExecute predicate, so CanExecute
        /// always returns true.
        /// </summary>
        public ICommand EditMemoCommand       => new CommandBase(EditMemo);
        public ICommand FileOpenCommand        => new CommandBase(FileOpen);
        public ICommand FileRestoreCommand        => new CommandBase(FileRestore);
        public ICommand CloseWindowCommand => new CommandBase(CloseWindow);
        #endregion

        /// <summary>
        /// Needs a selected row whose Ver parses as an integer. The window parameter only owns the
        /// message box.
        /// </summary>
        private void EditMemo( object obj )
        {
            Window Wnd = obj as Window;
            // The row's Memo is updated only when the server call succeeds, which raises that
            // row's PropertyChanged. On failure the model keeps the old memo.
            if( Common.Instance.GrpCtrl.SetRevisionComment( SelectedFile, Int32.Parse( SelectedItem.Ver ), RevisionMemo ) )
            {
                SelectedItem.Memo = RevisionMemo;
            }
            else
            {
                Common.Instance.ShowMessageBox( Wnd, Title, LanguageResource.Revision_FailEditMemo, MessageViewModel.ButtonType.TYPE_OK );
            }
        }
        private void FileOpen( object obj )
        {
            long nStream = 0;
            // Returns a local path for that version. nStream is then used as the review id for
            // registerReview and releaseReview.
            string path = Common.Instance.GrpCtrl.getRevision( SelectedFile, Int32.Parse( SelectedItem.Ver ), out nStream );
            // A blank path is logged with the version, file and nStream, and nothing is opened.
            if( string.IsNullOrWhiteSpace( path ) )
            {
                Common.Instance.Log.LogWrite( LogType.Error, string.Format( "getRevision. review file path is null!!!.  Seq=[{0}], path=[{1}], Response=[{2}]",
                                                Int32.Parse( SelectedItem.Ver ),
                                                SelectedFile,
                                                nStream ), "FileOpen");
                return;
            }

            FileInfo FI = new FileInfo( path );
            // If the path does not exist on disk, the command ends without a message.
            if( FI.Exists )
            {
                // The server calls and the process start run on a new thread, so the window's
                // thread is not held.
                Thread thd = new Thread( new ThreadStart( () =>
                {
                    try
                    {
                        // The review steps run only for a positive nStream. With 0, the file is
                        // just opened.
                        if( 0 < nStream )
                        {
                            bool bResult = false;
                            bool bAccessFile = false;
                            // If the file is not yet an access file, setAccessFile is tried. The
                            // state is then read again, and if it is still not set,
                            // setInstanceAccessMode is applied.
                            Common.Instance.GrpCtrl.isAccessFile( path, out bAccessFile );
                            if( !bAccessFile )
                            {
                                Common.Instance.GrpCtrl.setAccessFile( path, out bResult );
                            }

                            bool bResult3 = false;
                            Common.Instance.GrpCtrl.isAccessFile( path, out bResult3 );
                            if( !bResult3 )
                            {
                                Common.Instance.GrpCtrl.setInstanceAccessMode( path );
                            }
                            // Yields the rest of this thread's time slice before the review is
                            // registered.
                            Thread.Sleep(0);
                            string Response = Common.Instance.GrpCtrl.registerReview( path, nStream );
                            Common.Instance.Log.LogWrite( LogType.Info, string.Format( "#1 FileOpen getRevision<registerReview>. reviewid=[{0}], path=[{1}], Response=[{2}]", nStream, path, Response ), "FileOpen" );
                        }

                        // Opens the file with the shell's association for its type.
                        System.Diagnostics.Process.Start( path );
                    }catch( Exception ex )
                    {
                        Common.Instance.Log.LogWrite( LogType.Exception, ex.ToString(), "FileOpen" );

                        // For this HResult only, a pool task waits more than 10 seconds, polling
                        // every 100 ms, and then releases the review, whatever nStream is.
                        // Meanwhile the Open With dialog is shown so the user can pick a program.
                        if( ex.HResult == -2147467259 )
                        {
                            try
                            {
                                Task.Run( () =>
                                {
                                    Stopwatch TimeOut = new Stopwatch();
                                    TimeOut.Start();
                                    while( !( TimeOut.Elapsed.TotalSeconds > 10 ) )
                                    {
                                        Thread.Sleep( 100 );
                                    }

                                    string ret = Common.Instance.GrpCtrl.releaseReview( path, nStream );
                                    Common.Instance.Log.LogWrite( LogType.Info, string.Format( "#1 FileOpen getRevision<releaseReview>. reviewid=[{0}], path=[{1}], Response=[{2}]", nStream, path, ret ), "FileOpen" );
                                } );

                                var psInfo = new ProcessStartInfo();
                                psInfo.FileName = "RUNDLL32.EXE";
                                psInfo.Arguments = ("shell32.dll,OpenAs_RunDLL " + path);
                                psInfo.UseShellExecute = true;
                                Process.Start(psInfo);
                            }catch(Exception ex3)
                            {
                                Common.Instance.Log.LogWrite( LogType.Exception, ex3.ToString(), "FileOpen" );
                            }
                        }
                        else
                        {
                            // For any other failure, the review is released at once, but only when
                            // nStream is positive.
                            if( nStream > 0 )
                            {
                                Common.Instance.GrpCtrl.releaseReview( path, nStream );
                            }
                        }
                    }
                } ) );
                thd.Start();
            }
        }
        private void FileRestore( object obj )
        {
            Window Wnd = obj as Window;
            // The result is reported in a message box either way. The list is not reloaded here.
            if( Common.Instance.GrpCtrl.BacktoRevision( SelectedFile, Int32.Parse(SelectedItem.Ver) ) )
            {
                Common.Instance.ShowMessageBox( Wnd, Title, LanguageResource.Revision_RestoreSuccess, MessageViewModel.ButtonType.TYPE_OK );
            }
            else
            {
                Common.Instance.ShowMessageBox( Wnd, Title, LanguageResource.Revision_RestoreFail, MessageViewModel.ButtonType.TYPE_OK );
            }
        }

        /// <summary>
        /// The parameter must be the Window to close.
        /// </summary>
        private void CloseWindow( object obj )
        {
            ( obj as Window ).Close();
        }
        /// <summary>
        /// Revisions are numbered from 1, e.g. a count of 3 gives Ver "1", "2" and "3". Rows are
        /// built in a local list first and then added one by one to RevisionListItems, which is not
        /// cleared here.
        /// </summary>
        public void SetRevisionListinfo()
        {
            List<RevisionInfoModel> newItems = new List<RevisionInfoModel>();
            int rivisonCount = Common.Instance.GrpCtrl.GetRevisionCount( SelectedFile );
            for( int i = 0; i < rivisonCount; i++ )
            {
                RevisionInfoModel Model = new RevisionInfoModel();
                Model.Ver = ( i + 1 ).ToString();
                Model.Date = Common.Instance.GrpCtrl.GetRevisionCreateTime( SelectedFile, i + 1 );
                // GetFileSize turns the raw size from GrpCtrl into display text.
                Model.Size = Common.Instance.GetFileSize( Common.Instance.GrpCtrl.GetRevisionSize( SelectedFile, i + 1 ) );
                var userId = Common.Instance.GrpCtrl.GetRevisionUserId( SelectedFile, i + 1 );
                var userName = Common.Instance.GrpCtrl.GetRevisionUserName( SelectedFile, i + 1 );
                Model.Memo = Common.Instance.GrpCtrl.GetRevisionComment( SelectedFile, i + 1 );

                // User is "id(name)" only when both parts are present, e.g. "u01" and "Admin" give
                // "u01(Admin)". If one part is empty, the other is shown alone.
                if( string.IsNullOrEmpty( userId ) || string.IsNullOrEmpty( userName ) )
                {
                    Model.User = $"{userId}{userName}";
                }
                else
                {
                    Model.User = $"{userId}({userName})";
                }
                newItems.Add( Model );
            }

            if( 0 < newItems.Count )
            {
                // A bool key puts rows whose Ver is not an integer first. OrderBy is stable and
                // every Ver here comes from an integer, so rows stay in ascending version order.
                foreach( var item in newItems.OrderBy(x => {
                    if( int.TryParse(x.Ver, out int i) )
                    {
                        return true;
                    }
                    return false; }).ToList() )
                {
                    RevisionListItems.Add( item );
                }
            }
        }
    }
}
