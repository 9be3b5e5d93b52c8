/*
 * Log severity levels, ordered from Notused (-2) up to Exception (5), plus an event delegate type.
 */
using System;

namespace GartaNo.Util
{
    public enum LogLevel
    { 
        Notused = -2,
        Trace = -1,
        Debug = 0, 
        Info = 1,   
        Warn = 2, 
        Err = 3,
        Critical = 4,
        Exception = 5	
    }

    public delegate void CyraVanEventHandler(Object sender, CyraVanEventArgs arg);
}
