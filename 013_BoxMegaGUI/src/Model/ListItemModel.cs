/*
 * Wraps one PathModel with a selection flag for display as a list entry. Each property raises a
 * change notification through the inherited OnPropertyChanged whenever it is set, so bound views
 * refresh when the item or its selection changes.
 */
using GartaNo;
using GartaNo.Util;

namespace BoxMegaGUI.Model
{
    public class ListItemModel : ModelBase
    {
        //======================================================================================
        // [멤버 변수]
        //======================================================================================
        private PathModel _model = null;
        private bool _isSelect = false;

        //======================================================================================
        // [생성자]
        //======================================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public ListItemModel()
        {
        }

        public ListItemModel(PathModel model)
        {
            // Assigns through the property rather than the field, so construction also raises the
            // PathItem notification.
            PathItem = model;
        }

        //======================================================================================
        // [속성]
        //======================================================================================
        public PathModel PathItem
        {
            get { return _model; }
            set
            {
                _model = value;
                // The notification fires on every set, even when the same value is assigned again.
                OnPropertyChanged("PathItem");
            }
        }

        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                OnPropertyChanged("IsSelect");
            }
        }
    }
}
