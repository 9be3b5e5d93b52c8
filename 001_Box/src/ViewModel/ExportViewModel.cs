/*
 * Serves as the view model for an export dialog around one ExportModel. The request, approve,
 * reject and download commands pass their command parameter unchanged to the matching ExportModel
 * method. Close ends the window that is passed as the parameter, with a true dialog result.
 */
using System.Windows;
using System.Windows.Input;
using Box.Model;
using FilingGartaNo;
using GartaNo;
using static Box.Common;

namespace Box.ViewModel
{
    public class ExportViewModel : ModelBase
    {
        /// <summary>
        /// Passes Common's TitleImage through so the view can bind to it.
        /// </summary>
        public string ProductLogo
        {
            get
            {
                return TitleImage;
            }
        }

        private ExportModel _ExportData = new ExportModel();
        public ExportModel ExportData
        {
            set
            {
                _ExportData = value;
                OnPropertyChanged("ExportData");
            }
            get
            {
                return _ExportData;
            }
        }

        /// <summary>
        /// Each read builds a new CommandBase. The bound parameter object is handed to ExportModel
        /// without inspection.
        /// </summary>
        public ICommand RequestCommand
        {
            get
            {
                return new CommandBase((obj) => RequestClick(obj));
            }
        }

        private void RequestClick(object obj)
        {
            ExportData.RequestExport(obj);
        }

        public ICommand ApproveCommand
        {
            get
            {
                return new CommandBase((obj) => ApproveClick(obj));
            }
        }

        private void ApproveClick(object obj)
        {
            ExportData.ApproveExport(obj);
        }

        public ICommand RejectCommand
        {
            get
            {
                return new CommandBase((obj) => RejectClick(obj));
            }
        }

        private void RejectClick(object obj)
        {
            ExportData.RejectExport(obj);
        }

        public ICommand DownloadFileCommand
        {
            get
            {
                return new CommandBase((obj) => DownloadFile(obj));
            }
        }

        private void DownloadFile(object obj)
        {
            ExportData.DownloadFile(obj);
        }

        public ICommand CloseCommand
        {
            get
            {
                return new CommandBase((obj) => CloseWindow(obj));
            }
        }

        /// <summary>
        /// The parameter must be the window itself. In WPF, DialogResult can only be set on a
        /// window opened with ShowDialog, and the caller receives true.
        /// </summary>
        private void CloseWindow(object obj)
        {
            Window win = obj as Window;
            win.DialogResult = true;
            win.Close();
        }
    }
}
