namespace GartaNo
{
    /// <summary>
    /// Names logged by Trace2 for method entry and exit.
    /// </summary>
    public static class DefineUtil
    {
        public enum MethodInOut { Enter, Leave }

        public enum MethodInOutString { CreateShareFolder, SetTreeviewData, GetPermissionList, GetList }
    }
}
