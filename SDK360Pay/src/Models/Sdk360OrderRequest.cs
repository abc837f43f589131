/*
 * Public order request model that mirrors the native order struct field for field. ToOderRequest
 * builds the struct passed to the synchronous and asynchronous pay calls, and CopyFromOderRequest
 * reads one back into this model. Properties here are plain CLR values, while the native side
 * keeps each string in a fixed-size character buffer.
 */
using System.Runtime.InteropServices;

using SDK360Pay.Native;

namespace SDK360Pay.Models
{
    /// <summary>
    /// The Deduction properties and FirstDeductionTime are optional periodic-charge fields. Left
    /// unset, they are 0, and ContractNotify is null.
    /// </summary>
    public class Sdk360OrderRequest
    {
        /// <summary>
        /// 订单号：合作者下单的订单号，由3Q支付后台原样返回
        /// 该订单号不能超过40字节
        /// 订单号意义重大，后期会有各种业务都需要订单号（缺失订单号将无法进行对账和维权）
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 价格：单位为分
        /// </summary>
        public uint Amount { get; set; }

        /// <summary>
        /// 下单时间，由支付SDK原样转发给中台，中台会用该时间发放权益
        /// 以反刷单
        /// </summary>
        public long OrderCreateTime { get; set; }

        /// <summary>
        /// 用户在游戏内的id，等效于以前sdk接入时启动参数中的accid
        /// 请合作方使用实际id，不要出现0，否则会造成权益无法发放
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 游戏物品在合作方后台的标识
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// 游戏物品在合作方的描述
        /// 订单中会存储一份该字段，方便后续游戏客户端npc中台接口获取该字段
        /// </summary>
        public string ProductDescription { get; set; }

        /// <summary>
        /// 透传字段，之前version1的方式除了传270外，还要用别的方式告诉支付中台权益，比如产品id等
        /// 所以字段不够，现在传个透传字段，可以先用(游戏内physiqu字段 角色编号;m_iRoleID与游戏启动参数玩家编号:accid一致（之前备案中台的id))来传递权益
        /// </summary>
        public string Attach { get; set; }

        /// <summary>
        /// （可选字段）周期扣费类型，1月，2周，3日
        /// </summary>
        public uint DeductionType { get; set; }

        /// <summary>
        /// （可选字段）周期扣费金额，单位分，请勿超过50万RMB
        /// </summary>
        public uint DeductionAmount { get; set; }

        /// <summary>
        /// （可选字段）周期数
        /// </summary>
        public uint DeductionPeriod { get; set; }

        /// <summary>
        /// （可选字段）周期扣费首次扣费时间
        /// unix时间戳，签订协议时间不能小于该时间戳24小时
        /// </summary>
        public long FirstDeductionTime { get; set; }

        /// <summary>
        /// （可选字段）担保支付通知字段json
        /// 接入情况以官方答复为准
        /// </summary>
        public string ContractNotify { get; set; }

        /// <summary>
        /// Copies every field except dwSize.
        /// </summary>
        internal void CopyFromOderRequest(OderRequest oderRequest)
        {
            Amount = oderRequest.dwAmount;
            DeductionAmount = oderRequest.dwDeductionAmount;
            // Strings come back as whatever the native fixed buffers held, so none is longer than
            // its buffer capacity.
            Attach = oderRequest.wszAttach;
            DeductionPeriod =  oderRequest.dwDeductionPeriod;
            DeductionType =  oderRequest.dwDeductionType;
            FirstDeductionTime =   oderRequest.tFirstDeductionTime;
            OrderCreateTime =   oderRequest.tOrderCreateTime;
            ContractNotify =   oderRequest.wszContractNotify;
            OrderId =   oderRequest.wszOrderId;
            ProductDescription = oderRequest.wszProductDescription;
            ProductId = oderRequest.wszProductId;
            UserId = oderRequest.wszUserId;
        }

        /// <summary>
        /// Each call builds a new value-type struct, so later edits to this model do not change a
        /// struct that was already passed to the SDK.
        /// </summary>
        internal OderRequest ToOderRequest()
        {
            // Marshaling copies each string into a fixed buffer, and longer text is cut to fit.
            // OrderId, UserId and ProductId hold 40 characters, ProductDescription holds 50,
            // Attach holds 128 and ContractNotify holds 1374. Amount is in fen, so Amount = 100 is
            // 1 yuan.
            return new OderRequest()
            {
                dwSize = (uint)Marshal.SizeOf(typeof(OderRequest)),
                dwAmount = Amount,
                dwDeductionAmount = DeductionAmount,
                wszAttach = Attach,
                dwDeductionPeriod = DeductionPeriod,
                dwDeductionType = DeductionType,
                tFirstDeductionTime = FirstDeductionTime,
                tOrderCreateTime = OrderCreateTime,
                wszContractNotify = ContractNotify,
                wszOrderId = OrderId,
                wszProductDescription = ProductDescription,
                wszProductId = ProductId,
                wszUserId = UserId
            };
        }
    }
}
