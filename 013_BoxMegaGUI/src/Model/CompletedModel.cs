/*
 * Bindable state for a completion message: the text, whether an image is shown, and an OKAction
 * callback kept for the caller.
 */
using System;

namespace BoxMegaGUI.Model
{
    public class CompletedModel : ModelBase
    {
        private string _message = string.Empty;
        public string Msg 
        { 
            get => _message; 
            set 
            { 
                _message = value;
                this.OnPropertyChanged("Msg");
            }
        }
        private bool _isShowImage = false;
        public bool IsShowImage
        {
            get => _isShowImage;
            set
            {
                _isShowImage = value;
                OnPropertyChanged("IsShowImage");
            }
        }

        /// <summary>
        /// Null by default; nothing in this class invokes it.
        /// </summary>
        public Action OKAction { get; set; } = null;

        public CompletedModel()
        {
        }
     }
}
