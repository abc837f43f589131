using System.Runtime.InteropServices;

namespace SDK360Pay.Native
{
    /// <summary>
    /// Packed with no padding; the field order and buffer lengths make up the binary contract with
    /// the native SDK and must not be reordered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    internal struct OderRequest
    {
        /// <summary>
        /// 该数据结构大小
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 订单号：合作者下单的订单号，由3Q支付后台原样返回
        /// 该订单号不能超过40字节
        /// 订单号意义重大，后期会有各种业务都需要订单号（缺失订单号将无法进行对账和维权）
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszOrderId;

        /// <summary>
        /// 价格：单位为分
        /// </summary>
        public uint dwAmount;

        /// <summary>
        /// 下单时间，由支付SDK原样转发给中台，中台会用该时间发放权益
        /// 以反刷单
        /// </summary>
        public long tOrderCreateTime;

        /// <summary>
        /// 用户在游戏内的id，等效于以前sdk接入时启动参数中的accid
        /// 请合作方使用实际id，不要出现0，否则会造成权益无法发放
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszUserId;

        /// <summary>
        /// 游戏物品在合作方后台的标识
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszProductId;

        /// <summary>
        /// 游戏物品在合作方的描述
        /// 订单中会存储一份该字段，方便后续游戏客户端npc中台接口获取该字段
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string wszProductDescription;

        /// <summary>
        /// 透传字段，之前version1的方式除了传270外，还要用别的方式告诉支付中台权益，比如产品id等
        /// 所以字段不够，现在传个透传字段，可以先用(游戏内physiqu字段 角色编号;m_iRoleID与游戏启动参数玩家编号:accid一致（之前备案中台的id))来传递权益
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszAttach;

        /// <summary>
        /// （可选字段）周期扣费类型，1月，2周，3日
        /// </summary>
        public uint dwDeductionType;

        /// <summary>
        /// （可选字段）周期扣费金额，单位分，请勿超过50万RMB
        /// </summary>
        public uint dwDeductionAmount;

        /// <summary>
        /// （可选字段）周期数
        /// </summary>
        public uint dwDeductionPeriod;

        /// <summary>
        /// （可选字段）周期扣费首次扣费时间
        /// unix时间戳，签订协议时间不能小于该时间戳24小时
        /// </summary>
        public long tFirstDeductionTime;

        /// <summary>
        /// （可选字段）担保支付通知字段json
        /// 接入情况以官方答复为准
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1374)]
        public string wszContractNotify;
    }
}
