/*
 * Routes every SDK call to the 64-bit or the 32-bit native binding by checking
 * Environment.Is64BitProcess on each call. One managed build therefore uses whichever DLL matches
 * the running process. Arguments and return values pass through unchanged.
 */
using System;

namespace SDK360Pay.Native
{
    internal static class SDK360Wrapper
    {
        public static int SDK360_Init(EnvInfo pEnvInfo)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_Init(pEnvInfo);
            }
            return SDK360x86.SDK360_Init(pEnvInfo);
        }

        public static int SDK360_UnInit()
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_UnInit();
            }
            return SDK360x86.SDK360_UnInit();
        }

        /// <summary>
        /// The response struct goes by ref so that the native call fills it in place. The status
        /// callback delegate must stay reachable for as long as native code may call it, and the
        /// helper keeps it in a static field for that reason.
        /// </summary>
        public static uint SDK360_Pay(OderRequest fpOrderRequest, ref OderResponse fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_Pay(fpOrderRequest, ref fpOrderResponse, fnPayStatusCallBack);
            }
            return SDK360x86.SDK360_Pay(fpOrderRequest, ref fpOrderResponse, fnPayStatusCallBack);
        }

        public static uint SDK360_AsyncPay(OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_AsyncPay(fpOrderRequest, fnOrderResultCallback, fnPayStatusCallback);
            }
            return SDK360x86.SDK360_AsyncPay(fpOrderRequest, fnOrderResultCallback, fnPayStatusCallback);
        }

        public static int SDK360_CancelPay(uint dwTicket)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_CancelPay(dwTicket);
            }
            return SDK360x86.SDK360_CancelPay(dwTicket);
        }
    }
}
