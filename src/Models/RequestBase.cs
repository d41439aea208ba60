namespace DigiBook.Models
{
    /// <summary>
    /// 请求的抽象类，用于约束请求类必须包含Url属性
    /// </summary>
    public abstract class RequestBase
    {
        /// <summary>
        /// 请求的绝对URL地址
        /// </summary>
        internal abstract string Url { get; }
    }

}
