using System.Collections.Generic;

namespace Box
{
    /// <summary>
    /// 写作用事件通知的数据
    /// </summary>
    public class NotifyBlockingOutflow
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        public string command { get; set; } = string.Empty;

        /// <summary>
        /// 事件id
        /// </summary>
        public string event_pid { get; set; } = string.Empty;

        /// <summary>
        /// 使用对象id
        /// </summary>
        public string object_pid { get; set; } = string.Empty;

        /// <summary>
        /// 涉及的文件
        /// </summary>
        public List<NotifyBlockingFileInfo> files { get; set; }

        /// <summary>
        /// 绝对目标路径
        /// </summary>
        public string target_folder { get; set; } = string.Empty;

        /// <summary>
        /// 导出状态码
        /// <para>不要求权限值：-1；需要但未申请值：0</para>
        /// <para>申请审批中值：1；申请被拒绝值：2</para>
        /// <para>申请成功等待外发值：3</para>
        /// <para>申请成功已经外发值：4</para>
        /// </summary>
        public int export_status_code { get; set; }
    }
}
