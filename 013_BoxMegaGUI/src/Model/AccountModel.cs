/*
 * Holds an account ID and rejects any value containing a space by keeping the old one, yet still
 * raises the ID change notification.
 */
using System;
using System.Linq;

namespace BoxMegaGUI.Model
{
    public class AccountModel : ModelBase
    {
        string _id = string.Empty;

        public AccountModel() : base()
        {
        }

        public string ID
        {
            get => _id;
            set
            {
                if (value.Contains(" ") == false)
                    _id = value;
                OnPropertyChanged("ID");
            }
        }
    }
}
