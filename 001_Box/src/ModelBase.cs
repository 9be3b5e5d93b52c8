/*
 * Wraps the property-change event raise in Common.RunUI so that every model built on this base
 * notifies bindings through that one path. OnPropertyChanged is a second name that forwards to
 * NotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Box
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region UI notify
        /// <summary>
        /// The default empty name tells WPF bindings that all properties of the object changed. The
        /// subscriber check happens inside the RunUI callback, so a handler added before that
        /// callback runs is still reached.
        /// </summary>
        public virtual void NotifyPropertyChanged(string propName = "")
        {
            Common.RunUI(() =>
            {
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            });

        }
        public virtual void OnPropertyChanged(string propName = "")
        {
            NotifyPropertyChanged(propName);
        }
        #endregion
    }
}
