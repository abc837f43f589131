namespace SDK360Pay
{
    /// <summary>
    /// 渠道支付方式
    /// </summary>
    public enum Sdk360PayChannel : int
    {
        /// <summary>
        /// 微信
        /// </summary>
        Wx = 1,

        /// <summary>
        /// 支付宝
        /// </summary>
        Ali = 2,
    }
}
