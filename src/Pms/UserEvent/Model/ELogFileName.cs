using System.Threading.Tasks;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// The numeric values are fixed and may be persisted, so they must not be renumbered.
    /// </summary>
    public enum ELogFileName
    {
        /// <summary>
        /// 网络请求日志
        /// </summary>
        Web = 0,

        /// <summary>
        /// 任务日志
        /// </summary>
        Task = 1,

        /// <summary>
        /// 异常日志
        /// </summary>
        Error = 2,

        /// <summary>
        /// 通讯日志
        /// </summary>
        Com = 3,

        /// <summary>
        /// 充电日志
        /// </summary>
        Charge = 4,
    }

    /// <summary>
    /// Order status codes. Add is 0 and Successful is 1.
    /// </summary>
    public enum MiddleEOrderStatus
    {
        Add = 0,
        Successful = 1,
    }
}
