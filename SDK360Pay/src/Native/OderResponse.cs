using System.Runtime.InteropServices;

namespace SDK360Pay.Native
{
    /// <summary>
    /// Unlike the other structs this one uses default packing, so padding may come before the long
    /// field; it must match the native layout as is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct OderResponse
    {
        /// <summary>
        /// 该数据结构大小
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 当前下单的订单号：创建订单成功时3Q支付的标识，异常情况下为0
        /// </summary>
        public uint dwTicket;

        /// <summary>
        /// 错误码
        /// </summary>
        public uint nErrno;

        /// <summary>
        /// 错误信息
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszMsg;

        /// <summary>
        /// 二维码地址，【注意】使用qrencode/zxing等软件生成二维码，不要使用url下载等方式直接获取
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string wszQrCode;

        /// <summary>
        /// 订单价格，单位分
        /// </summary>
        public uint dwAmount;

        /// <summary>
        /// 该订单在3Q支付后台的过期时间
        /// 过期后将无法正常支付
        /// 增加live时间指示，如果回调函数为空，用该值指示客户端显示二维码载体
        /// </summary>
        public long tExpireTime;

        /// <summary>
        /// 该订单在3Q支付后台的存活时长
        /// 存活时间内可以支付，一般是5分钟
        /// 下单后请尽快展示支付
        /// 增加live时间指示，如果回调函数为空，用该值指示客户端显示二维码载体
        /// </summary>
        public uint dwLive;
    }
}
