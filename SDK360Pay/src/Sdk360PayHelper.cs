/*
 * Static entry point over the native SDK. Each order's request and response are kept in a
 * concurrent table keyed by the SDK ticket. The shared native status callback looks up the ticket
 * there and raises PayStatusChanged. When a handler sets Handled, the order is cancelled and its
 * entry is removed, and Uninit clears both the table and the init flag.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

using SDK360Pay.Models;
using SDK360Pay.Native;

namespace SDK360Pay
{
    public static class Sdk360PayHelper
    {
        private static bool s_IsInit = false;
        private static readonly ConcurrentDictionary<uint, Sdk360OrderContext> s_r_Orders = new ConcurrentDictionary<uint, Sdk360OrderContext>();
        /// <summary>
        /// Held in a static field so that the delegate given to native code is not garbage
        /// collected while the SDK may still call it.
        /// </summary>
        private static readonly SDK360_PAYSTATUS_CALLBACK s_r_PayStatusCallback = PayStatusCallback;

        public static event Sdk360PayStatusChangedHandler PayStatusChanged;

        public static bool Init(Sdk360Env envInfo)
        {
            if (s_IsInit)
            {
                return true;
            }

            // The flag stays false on a nonzero return, so a later Init call tries again.
            s_IsInit = SDK360Wrapper.SDK360_Init(envInfo.ToEnvInfo()) == 0;

            return s_IsInit;
        }

        public static bool Uninit()
        {
            s_IsInit = false;

            s_r_Orders.Clear();

            return SDK360Wrapper.SDK360_UnInit() == 0;
        }

        public static Sdk360OrderResponse CreateQrcodeOrder(Sdk360OrderRequest orderRequest)
        {
            var response = new OderResponse();

            var ticket = SDK360Wrapper.SDK360_Pay(orderRequest.ToOderRequest(), ref response, s_r_PayStatusCallback);

            var resolveResponse = new Sdk360OrderResponse();
            resolveResponse.CopyFromOderResponse(response);

            // Indexer assignment replaces any earlier context stored under the same ticket.
            s_r_Orders[ticket] = new Sdk360OrderContext()
            {
                OrderRequest = orderRequest,
                OrderResponse = resolveResponse
            };

            return resolveResponse;
        }

        public static Task<Sdk360OrderResponse> CreateQrcodeOrderAsync(Sdk360OrderRequest orderRequest)
        {
            var tcs = new TaskCompletionSource<Sdk360OrderResponse>();
            var callback_handle = default(System.Runtime.InteropServices.GCHandle);
            void CallbackHandler(uint dwTicket, ref OderResponse fpOderResponse)
            {
                try
                {
                    var resolveResponse = new Sdk360OrderResponse();
                    resolveResponse.CopyFromOderResponse(fpOderResponse);
                    // The key is the ticket inside the response, not the callback's dwTicket
                    // argument.
                    s_r_Orders[fpOderResponse.dwTicket] = new Sdk360OrderContext()
                    {
                        OrderRequest = orderRequest,
                        OrderResponse = resolveResponse
                    };
                    tcs.SetResult(resolveResponse);
                }
                catch (System.Exception e)
                {
                    // An exception here faults the task instead of reaching native code.
                    tcs.TrySetException(e);
                }
                finally
                {
                    callback_handle.Free();
                }
            }

            var callback = new SDK360_ORDERRESULT_CALLBACK(CallbackHandler);
            // The GCHandle keeps the result delegate alive after this method returns, when only
            // native code refers to it. CallbackHandler frees the handle in its finally block.
            callback_handle = System.Runtime.InteropServices.GCHandle.Alloc(callback);
            try
            {
                SDK360Wrapper.SDK360_AsyncPay(orderRequest.ToOderRequest(), callback, s_r_PayStatusCallback);
            }
            catch
            {
                // Frees the handle before rethrowing, so a failed call does not keep the delegate
                // alive.
                callback_handle.Free();
                throw;
            }

            return tcs.Task;
        }

        public static void CancelPay(uint ticket)
        {
            SDK360Wrapper.SDK360_CancelPay(ticket);
            s_r_Orders.TryRemove(ticket, out _);
        }

        private static void PayStatusCallback(uint dwTicket, int iOderStatus, int iPayChanel)
        {
            // Tickets missing from the table raise no event, for example after CancelPay or Uninit
            // removed them.
            if (s_r_Orders.TryGetValue(dwTicket, out var orderContext))
            {
                try
                {
                    // Raw ints are cast directly, so 30 becomes PaidAfterNotify and 1 becomes Wx.
                    // Values outside the enums pass through as unnamed enum values.
                    var eventArgs = new Sdk360PayStatusChangedEventArgs()
                    {
                        OrderContext = orderContext,
                        Handled = false,
                        PayChannel = (Sdk360PayChannel)iPayChanel,
                        PayStatus = (Sdk360PayStatus)iOderStatus
                    };
                    // Any exception from a handler or from cancelling is swallowed by the empty
                    // catch and does not reach the native caller.
                    PayStatusChanged?.Invoke(eventArgs);
                    if (eventArgs.Handled)
                    {
                        CancelPay(dwTicket);
                    }
                }
                catch
                {

                }
            }
        }
    }
}
