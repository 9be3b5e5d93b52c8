/*
 * Holds an API response as three string properties, each starting empty rather than null.
 */
namespace Box
{
    /// <summary>
    /// Api接口返回的响应结果
    /// </summary>
    public class WebResponseData
    {
        public string Result { get; set; } = string.Empty;
        public string Msg { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
    }
}
