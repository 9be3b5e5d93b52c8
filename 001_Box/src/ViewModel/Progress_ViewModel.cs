/*
 * View model for the progress window. It holds a ProgressModel with change notice and offers close
 * and minimize commands that act on the window passed as the command parameter.
 */
using Box.Model;
using System.Windows;
using System.Windows.Input;

namespace Box.ViewModel
{
    public class Progress_ViewModel : ModelBase
    {
        private ProgressModel data = null;
        public ProgressModel Data { get { return data; } set { data = value; OnPropertyChanged("Data"); } }

        public ICommand CloseCommand {
            // A new command object is built on each get.
            get { return new Box.Model.CommandBase(CloseClick); }
        }

        private void CloseClick(object obj)
        {
            Window window = obj as Window;
            window.Close();            
        }

        public ICommand MinimizeCommand
        {
            get { return new Box.Model.CommandBase(MinimizeClick); }
        }

        private void MinimizeClick(object obj)
        {
            Window window = obj as Window;
            window.WindowState = WindowState.Minimized;
        }
    }
}
