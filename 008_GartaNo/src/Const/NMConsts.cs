namespace GartaNo.Const
{
    /// <summary>
    /// Markers logged by Trace2 when a method is entered and left.
    /// </summary>
    public static class NMConsts
    {
        public const string Enter = "Enter";
        public const string Leave = "Leave";
    }
}
