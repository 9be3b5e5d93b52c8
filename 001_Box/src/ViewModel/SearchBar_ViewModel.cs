using Box.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Box.ViewModel
{
    public class SearchBar_ViewModel
    {
        public ICommand SearchCommand {
            get { return new Box.Model.CommandBase(ShowSearchWebWindow); }
        }

        /// <summary>
        /// The text box is passed as the command parameter. An open search window searches again
        /// for the text, otherwise a new one opens.
        /// </summary>
        private void ShowSearchWebWindow(object obj = null)
        {
            TextBox nbox = obj as TextBox;
            if (Common.Instance.SearchWindow != null)
            {
                Common.Instance.Refresh_Search(nbox.Text);
                Common.Instance.SearchWindow.Activate();
                return;
            }
            SearchWindow window = new SearchWindow();
            window.Initialize(nbox.Text);
            window.Show();
        }
    }
}
