namespace Box.Model
{
    /// <summary>
    /// PushJsonData.Type: a box web push or a grpclient push.
    /// </summary>
    public static class MSG_TYPE
    {
        public const int TYPE_0 = 1;    // box web
        public const int TYPE_1 = 2;    // grpclient
    }
}
