/*
 * Holds one app entry's folder, app, address, revision and active flag, plus a read/write mode
 * string that is turned into a numeric code.
 */
namespace MegaHelper.Model
{
    public class AlwAppModel
    {
        /// <summary>
        /// Maps ReadWrite_Mode case-insensitively: rw gives 0, ro 1, rwv 3; null, blank or any
        /// other text gives 2.
        /// </summary>
        public int IsReadOnly
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.ReadWrite_Mode) == false)
                {
                    if (this.ReadWrite_Mode.Equals("rw", System.StringComparison.InvariantCultureIgnoreCase))
                        return 0;
                    else if (this.ReadWrite_Mode.Equals("ro", System.StringComparison.InvariantCultureIgnoreCase))
                        return 1;
                    else if (this.ReadWrite_Mode.Equals("rwv", System.StringComparison.InvariantCultureIgnoreCase))
                        return 3;
                }

                return 2;
            }
        }
        public string ReadWrite_Mode { get; set; }
        public string Folder { get; set; }
        public string App { get; set; }
        public string IP { get; set; }
        public string Revision { get; set; }

        public bool Active { get; set; }


    }
}
