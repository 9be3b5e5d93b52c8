using System.ComponentModel;


namespace FBUpdate.Model
{
    /// <summary>
    /// The model base.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The notify property changed.
        /// </summary>
        /// <param name="propName">
        /// The prop name.
        /// </param>
        public virtual void OnPropertyChanged(string propName = "")
        {
            Common.RunUI(() =>
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            });
        }
        #endregion
    }
}
