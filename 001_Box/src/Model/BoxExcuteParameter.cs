/*
 * Plain holder of four settable string properties, with no logic.
 */
namespace Box.Model
{
    public class BoxExcuteParameter
    {
        public string Module { get; set; }
        public string Src { get; set; }
        public string Id { get; set; }
        public string Pwd { get; set; }
    }
}
