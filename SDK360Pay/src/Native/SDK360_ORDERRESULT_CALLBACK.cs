namespace SDK360Pay.Native
{
    /// <summary>
    /// 订单创建结果：如果异步创建订单，将会调用该回调函数处理结果信息
    /// dwTicket
    ///     为订单标示，将会返回给客户端支付状态变更函数
    /// fpOderResponse
    ///     为返回订单信息，注意该函数中的字符串指针将在函数返回之后被释放；取消订单或者cp
    ///     回单时释放之前暂存的资源；
    /// </summary>
    internal delegate void SDK360_ORDERRESULT_CALLBACK(uint dwTicket, ref OderResponse fpOderResponse);
}
