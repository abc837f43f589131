using System;

namespace SDK360Pay
{
    /// <summary>
    /// 支付状态变更事件参数类型
    /// </summary>
    public class Sdk360PayStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 当前支付状态相关的订单上下文
        /// </summary>
        public Sdk360OrderContext OrderContext { get; internal set; }

        /// <summary>
        /// 当前支付状态
        /// </summary>
        public Sdk360PayStatus PayStatus { get; internal set; }

        /// <summary>
        /// 当前支付订单的支付方式
        /// </summary>
        public Sdk360PayChannel PayChannel { get; internal set; }

        /// <summary>
        /// 本次处理事件完成后，是否需要取消订单
        /// </summary>
        public bool Handled { get; set; }
    }
}
