/*
 * Base for the view models here: a WPF DependencyObject that raises INotifyPropertyChanged,
 * sending each notification through Common.RunUI, with CallerMemberName supplying the name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.Model
{
    public class ModelBase : DependencyObject, INotifyPropertyChanged
    {
        // INotifyPropertyChanged Interface 구현
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            Common.RunUI(() =>{
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            });
        }
    }
}
