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
        /// The text box is passed as the command parameter, and its text is only written to the
        /// console.
        /// </summary>
        private void ShowSearchWebWindow(object obj = null)
        {
            TextBox nbox = obj as TextBox;
            Console.WriteLine(nbox.Text);
        }
    }
}
