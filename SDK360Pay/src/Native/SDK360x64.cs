using System.Runtime.InteropServices;

namespace SDK360Pay.Native
{
    internal static class SDK360x64
    {
        /// <summary>
        /// Relative path, resolved by the loader search order, normally from the application
        /// directory.
        /// </summary>
        private const string SDKFileName = @"Sdk_360\x64\360Lysdk64.dll";

        /// <summary>
        /// 初始化SDK（全局只能调用一次）
        /// </summary>
        /// <param name="pEnvInfo">环境配置（该结构的内存由sdk调用者申请并释放）</param>
        /// <returns>
        /// 0：成功
        /// -1：参数无效
        /// 其他：失败
        /// </returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_Init")]
        public static extern int SDK360_Init(EnvInfo pEnvInfo);

        /// <summary>
        /// 反初始化SDK（全局只能调用一次）
        /// </summary>
        /// <returns>0表示成功，其他值表示失败</returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_UnInit")]
        public static extern int SDK360_UnInit();

        /// <summary>
        /// 发起支付。该接口有返回值，异步访问后台api可能会耗时10余秒。
        /// </summary>
        /// <param name="fpOrderRequest">下单信息（该结构的内存由sdk调用者申请并释放）</param>
        /// <param name="fpOrderResponse">订单创建返回的信息存储（该结构的内存由sdk调用者申请并释放）</param>
        /// <param name="fnPayStatusCallBack">支付状态变更的回调函数</param>
        /// <returns>
        /// 异常：0
        /// 正常：DWORD类型数据，用于在回调函数中区分订单，一个dwTicket对应一个fpOderResponse.dwTicket
        /// </returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_Pay")]
        public static extern uint SDK360_Pay(OderRequest fpOrderRequest, ref OderResponse fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack);

        /// <summary>
        /// 异步创建订单：直接返回，异步调用后台api，等待订单创建成功将会调用回调函数
        /// </summary>
        /// <param name="fpOrderRequest">下单信息（该结构的内存由sdk调用者申请并释放）</param>
        /// <param name="fnOrderResultCallback">订单创建结果的回调函数</param>
        /// <param name="fnPayStatusCallback">支付状态变更的回调函数</param>
        /// <returns>
        /// 异常：0
        /// 正常：DWORD类型数据，用于在回调函数中区分订单，一个dwTicket对应一个fpOderResponse.dwTicket
        /// </returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_AsyncPay")]
        public static extern uint SDK360_AsyncPay(OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback,
            SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback);

        /// <summary>
        /// 取消支付订单。释放本地订单下单保存的资源。
        /// </summary>
        /// <param name="dwTicket">订单的ticket</param>
        /// <returns>
        /// 0：成功
        /// -1：订单已经被取消
        /// -2：不支持的支付方式
        /// -3：构造请求包异常
        /// -4：网络异常
        /// 其他：错误码
        /// </returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_CancelPay")]
        public static extern int SDK360_CancelPay(uint dwTicket);
    }
}
