/*
 * Public view of the order result that the SDK writes back. CopyFromOderResponse fills it from the
 * native struct, either after the synchronous pay call or inside the asynchronous result callback.
 * The helper then keeps it in the order context stored under the ticket.
 */
using System.Runtime.InteropServices;

using SDK360Pay.Native;

namespace SDK360Pay.Models
{
    public class Sdk360OrderResponse
    {
        /// <summary>
        /// 当前下单的订单号：创建订单成功时3Q支付的标识，异常情况下为0
        /// </summary>
        public uint Ticket { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public uint Errno { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 二维码地址，【注意】使用qrencode/zxing等软件生成二维码，不要使用url下载等方式直接获取
        /// </summary>
        public string QrCode { get; set; }

        /// <summary>
        /// 订单价格，单位分
        /// </summary>
        public uint Amount { get; set; }

        /// <summary>
        /// 该订单在3Q支付后台的存活时长
        /// 存活时间结束后将无法正常支付（一般是5分钟），下单后请尽快展示支付。
        /// </summary>
        public uint Live { get; set; }

        /// <summary>
        /// 该订单在3Q支付后台的过期时间
        /// 过期后将无法正常支付
        /// </summary>
        public long ExpireTime { get; set; }

        /// <summary>
        /// Errno is copied unchanged. The sample caller treats 0 as success and reads QrCode, and
        /// otherwise prints Errno and Msg.
        /// </summary>
        internal void CopyFromOderResponse(OderResponse oderResponse)
        {
            Amount = oderResponse.dwAmount;
            Live = oderResponse.dwLive;
            Ticket = oderResponse.dwTicket;
            Errno = oderResponse.nErrno;
            ExpireTime = oderResponse.tExpireTime;
            Msg = oderResponse.wszMsg;
            QrCode = oderResponse.wszQrCode;
        }

        /// <summary>
        /// Rebuilds the native struct with dwSize set to its marshaled size. When marshaled, Msg
        /// fits in 128 characters and QrCode fits in 2048.
        /// </summary>
        internal OderResponse ToOderResponse()
        {
            return new OderResponse()
            {
                dwSize = (uint)Marshal.SizeOf(typeof(OderResponse)),
                dwAmount = Amount,
                dwLive = Live,
                dwTicket = Ticket,
                nErrno = Errno,
                tExpireTime = ExpireTime,
                wszMsg = Msg,
                wszQrCode = QrCode
            };
        }
    }
}
