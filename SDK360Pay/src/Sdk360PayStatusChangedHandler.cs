namespace SDK360Pay
{
    /// <summary>
    /// 支付状态变更事件处理函数
    /// </summary>
    public delegate void Sdk360PayStatusChangedHandler(Sdk360PayStatusChangedEventArgs e);
}
