/*
 * Window for sending files internally. Init takes a JSON array of entries, copies each non-empty
 * "file" value into the model's SelectedFiles, then has the model load user data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Box.ViewModel;
using Box.Model;
using Newtonsoft.Json.Linq;

namespace Box.View
{
    public partial class SendFileInternalView : Window
    {
        /// <summary>
        /// Read through DataContext on each access, so DataContext must already be a
        /// SendFileInternalViewModel before Data is used.
        /// </summary>
        public SendFileInternalModel Data => (DataContext as SendFileInternalViewModel).MData;

        public SendFileInternalView()
        {
            this.InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public void Init(JArray files)
        {
            // Clearing first means repeated Init calls replace the earlier selection rather than
            // adding to it.
            Data.SelectedFiles.Clear();
            foreach (var i in files)
            {
                var inf = (JObject)i;
                // A missing "file" key yields a null string, so such entries are skipped just like
                // empty ones.
                string file = (string)inf["file"];
                if (!string.IsNullOrEmpty(file))
                {
                    Data.SelectedFiles.Add(file);
                }
            }

            Data.GetUserData();

        }

    }
}
