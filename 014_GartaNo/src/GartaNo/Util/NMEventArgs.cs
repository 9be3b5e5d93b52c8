/*
 * Carries a callback's outcome: id, command text, a success flag that defaults to true, and an
 * arbitrary payload that the one-argument constructor sets.
 */
using System;

namespace GartaNo.Util
{
    /// <summary>
    /// CallBack Event Class
    /// </summary>
    public class NMEventArgs : EventArgs
    {
        public string Uuid { get; set; } = string.Empty;
        public string Command { get; set; } = string.Empty;
        public bool Result { get; set; } = true;
        public object Data { get; set; } = null;
        public NMEventArgs() { }
        public NMEventArgs(object o)
        {
            Data = o;
        }
    }
}
