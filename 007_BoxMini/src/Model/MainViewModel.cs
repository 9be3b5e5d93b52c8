/*
 * Raises PropertyChanged directly on the calling thread, unlike ModelBase, which goes through
 * Common.RunUI; the helper is private, so only this class can raise it.
 */
using System.Runtime.CompilerServices;

namespace BoxMini.Model
{
    public class MainViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        // Create the OnPropertyChanged method to raise the event 
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
    }
}
