#region using

using System.ComponentModel;

#endregion


namespace GartaNo.Model
{
    public class NMModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised through RunUI so WPF bindings receive the change on the UI thread once
        /// GartaNoCommon.Init has set the dispatcher.
        /// </summary>
        public virtual void OnPropertyChanged(string propName)
        {
            GartaNoCommon.RunUI(() =>
                {

                    // Read inside the delegate, so the handler list is taken when the action runs,
                    // which can be later than the call.
                    if (PropertyChanged != null)                    
                        PropertyChanged(this, new PropertyChangedEventArgs(propName));
                        
                });
        }

        public virtual void OnPropertyChanged(string[] propertyNames)
        {
            foreach (string propName in propertyNames)
                OnPropertyChanged(propName);
        }
    }
}
