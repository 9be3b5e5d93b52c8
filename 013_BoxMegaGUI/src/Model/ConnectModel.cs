/*
 * Holds the connection form: server IP, port, drive letter, connection state and credentials, with
 * bindable notifications. The IP, Port and Drive setters filter their input and rerun
 * setValidationInputData, which sets IsValidationInputData only when all three pass. UserID and
 * UserPassword are kept encoded in their fields and decoded on every read. GrpSessionID and
 * GrpDeviceID are plain storage.
 */
using BoxMegaGUI.Enum;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BoxMegaGUI.Model
{
    public class ConnectModel : ModelBase
    {
        private string _IP = string.Empty;
        public string IP
        {
            get => _IP;
            set
            {
                // Null, or any value containing a space, is ignored: the old value stays and no
                // notification is raised.
                if (value == null)
                    return;

                if (value.Contains(" ")) 
                    return;

                _IP = value;
                setValidationInputData();
                OnPropertyChanged("IP");
            }
        }

        private string _Port = string.Empty;
        public string Port
        {
            get => _Port;
            set
            {
                string port = value;
                // Matches any non-digit character, and such input is dropped silently. Empty text
                // has no match and is accepted: "8080" and "" are stored, "80a" is not.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^0-9]+");
                if (regex.IsMatch(port))
                {
                }
                else
                {
                    _Port = value;
                    setValidationInputData();
                    OnPropertyChanged("Port");
                }
            }
        }

        private string _Drive;
        public string Drive
        {
            get=>_Drive;
            set
            {
                _Drive = value;
                setValidationInputData();
                OnPropertyChanged("Drive");
            }
        }
        private ConnectStates _State = ConnectStates.STATE_CONNECT_READY;
        public ConnectStates State
        {
            get => _State;
            set
            {
                _State = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// The field holds the Base64 form of the UTF-8 bytes, and the getter reverses it on each
        /// read, so the empty default decodes to an empty string.
        /// </summary>
        private string _UserID = string.Empty;
        public string UserID
        {
            get
            {
                try
                {
                    System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                    System.Text.Decoder utf8Decode = encoder.GetDecoder();

                    byte[] todecode_byte = Convert.FromBase64String(_UserID);
                    int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                    char[] decoded_char = new char[charCount];
                    utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                    string result = new String(decoded_char);
                    return result;
                }
                catch (Exception ex)
                {
                    // Rethrows with only the original message; the original exception is not kept
                    // as an inner exception.
                    throw new Exception("Error in Base64Decode: " + ex.Message);
                }
            }
            set
            {
                try
                {
                    // A null value throws here and leaves through the catch below as a plain
                    // Exception.
                    byte[] encbuff = new byte[value.Length];
                    encbuff = System.Text.Encoding.UTF8.GetBytes(value);

                    string result = Convert.ToBase64String(encbuff);

                    _UserID = result;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Base64Encode: " + ex.Message);
                }
                OnPropertyChanged("ServerIP");
            }
        }

        private string _UserPassword = string.Empty;
        public string UserPassword
        {
            get
            {
                try
                {
                    System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                    System.Text.Decoder utf8Decode = encoder.GetDecoder();

                    // Shifts each character down by one to undo the setter's shift before the
                    // Base64 decode.
                    string decoderPass = "";
                    foreach (char ch in _UserPassword)
                    {
                        char temp = (char)(ch - 1);
                        decoderPass += temp;
                    }

                    byte[] todecode_byte = Convert.FromBase64String(decoderPass);
                    int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                    char[] decoded_char = new char[charCount];
                    utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                    string result = new String(decoded_char);
                    return result;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Base64Decode: " + ex.Message);
                }
            }
            set
            {
                try
                {
                    byte[] encbuff = new byte[value.Length];
                    encbuff = System.Text.Encoding.UTF8.GetBytes(value);

                    // Base64 of the UTF-8 text; each character is then shifted up by one code
                    // unit. Example: "ab" becomes "YWI=" and is stored as "ZXJ>". Base64 output is
                    // ASCII, so the getter's shift by minus one restores it exactly.
                    string encoderPass = Convert.ToBase64String(encbuff);
                    string encryptedPassword = "";
                    foreach (char ch in encoderPass)
                    {
                        char temp = (char)(ch + 1);
                        encryptedPassword += temp;
                    }

                    _UserPassword = encryptedPassword;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Base64Encode: " + ex.Message);
                }
                OnPropertyChanged("ServerIP");
            }
        }

        public string GrpSessionID { get; set; } = string.Empty;
        public string GrpDeviceID { get; set; } = string.Empty;

        /// <summary>
        /// Port must parse as a positive int: "0", empty text or a number too large for int all
        /// yield 0 and fail. Drive must be exactly one character, so "Z" passes while null or "Z:"
        /// fail.
        /// </summary>
        private void setValidationInputData()
        {
            bool checkIP = !string.IsNullOrEmpty(IP);
            int port = 0;
            int.TryParse(Port, out port);
            bool checkPort = port > 0;
            bool checkDrive = (Drive != null && Drive.Length == 1) ? true : false;

            IsValidationInputData = checkIP & checkPort & checkDrive;
        }

        bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get => _IsValidationInputData;
            set
            {
                _IsValidationInputData = value;
                OnPropertyChanged("IsValidationInputData");
            }
        }

        public ConnectModel()
        {
        }
    }
}
