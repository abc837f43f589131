namespace SDK360Pay
{
    /// <summary>
    /// 渠道支付状态
    /// </summary>
    public enum Sdk360PayStatus : int
    {
        /// <summary>
        /// 等待支付
        /// </summary>
        WaitPay = 10,

        /// <summary>
        /// 已付款，尚未通知合作者回单
        /// </summary>
        PaidBeforeNotify = 20,

        /// <summary>
        /// 已付款，已通知合作者回单
        /// </summary>
        PaidAfterNotify = 30,

        /// <summary>
        /// 已退款
        /// </summary>
        Refund = 40,

        /// <summary>
        /// 交易完毕
        /// </summary>
        Success = 50,

        /// <summary>
        /// 已取消或超时
        /// </summary>
        CancelOrExpired = 60,

        /// <summary>
        /// 已关闭
        /// </summary>
        Closed = 70,
    }
}
