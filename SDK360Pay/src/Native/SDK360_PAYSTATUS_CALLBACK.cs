namespace SDK360Pay.Native
{
    /// <summary>
    /// 支付状态回调函数
    /// int iOderStatus
    ///     渠道支付状态取值范围
    ///     ORDER_STATUS_WAITPAY(10) 等待支付
    ///     ORDER_STATUS_CHANNELPAYOVER1(20) 已付款待回单1-渠道支付手段确实已经完成扣款但尚没有通知合作者回单放货，此时如果取消订单将无法正常退款。
    ///     ORDER_STATUS_CHANNELPAYOVER2(30) 已付款待回单2-渠道支付手段确实已经完成扣款已经通知合作者回单放货，要求合作者处理。
    ///     ORDER_STATUS_CHANNELREFUND(40) 已退款-渠道退款成功或已经收到3Q支付退款请求
    ///     ORDER_STATUS_SUCCESS(50) 交易完毕，订单没有存在退款风险
    ///     ORDER_STATUS_CANCEL_EXPIRE(60) 已取消或超时-取消或超时（不应该出现）
    ///     ORDER_STATUS_CLOSED(70) 已关闭
    ///
    /// int iPayChanel
    ///     渠道支付方式：
    ///     BHP_PAY_WX_PARAM(1) 微信
    ///     BHP_PAY_ALIPAY_PARAM(2) 支付宝
    /// </summary>
    internal delegate void SDK360_PAYSTATUS_CALLBACK(uint dwTicket, int iOderStatus, int iPayChanel);
}
