/*
 * Base class whose NotifyPropertyChanged raises PropertyChanged inside Common.RunUI and checks for
 * subscribers only when that delegate runs; the default empty name signals that all properties
 * changed.
 */
namespace BoxMini.Model
{
    public class ModelBase : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged(string propName = "")
        {
            Common.RunUI(() =>
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
                }
            });
        }
    }
}
