/*
 * Tests Sdk360PayHelper against a native stub library whose SDK360Stub_ReportStatus lets a test
 * push a payment status for a ticket as the real SDK would. Each test instance subscribes to the
 * static PayStatusChanged event and records what arrives; its handler marks only Success as
 * handled. Dispose unsubscribes and calls Uninit, so each test starts from an uninitialized
 * helper. The tests cover Init, synchronous and async QR-code orders, and which status reports
 * reach the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SDK360Pay;
using SDK360Pay.Models;
using Xunit;

// Sdk360PayHelper is static, and the companion's log is shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PayTests : IDisposable
    {
        /// <summary>
        /// Entry of the stub that raises a status callback for a ticket returned by
        /// CreateQrcodeOrder.
        /// </summary>
        [DllImport("Sdk_360/lib360Lysdk.so")]
        private static extern int SDK360Stub_ReportStatus(uint dwTicket, Sdk360PayStatus iOderStatus, Sdk360PayChannel iPayChanel);

        private readonly List<Sdk360PayStatusChangedEventArgs> events = new List<Sdk360PayStatusChangedEventArgs>();

        public PayTests()
        {
            Sdk360PayHelper.PayStatusChanged += OnPayStatusChanged;
        }

        public void Dispose()
        {
            // The event is static, so without this a later test's reports would also reach this
            // disposed instance.
            Sdk360PayHelper.PayStatusChanged -= OnPayStatusChanged;
            Sdk360PayHelper.Uninit();
        }

        private void OnPayStatusChanged(Sdk360PayStatusChangedEventArgs e)
        {
            events.Add(e);
            // Handling Success stops further reports for that order, as the repeated Success below
            // shows.
            e.Handled = e.PayStatus == Sdk360PayStatus.Success;
        }

        private static Sdk360Env Env(string appId = "app")
        {
            return new Sdk360Env { AppId = appId, Qid = 1404662562 };
        }

        private static Sdk360OrderRequest Request(string orderId = "order-1")
        {
            return new Sdk360OrderRequest { OrderId = orderId, Amount = 100, UserId = "100000", ProductId = "5" };
        }

        private static void AssertCreated(Sdk360OrderResponse response)
        {
            // A created order has errno 0, a nonzero ticket, the requested amount and a QR code
            // naming the order id.
            Assert.Equal(0u, response.Errno);
            Assert.NotEqual(0u, response.Ticket);
            Assert.Equal(100u, response.Amount);
            Assert.Contains("order-1", response.QrCode);
            Assert.Equal(300u, response.Live);
            // The order lives 300 seconds; 290 to 300 allows up to ten seconds between creation
            // and this check.
            Assert.InRange(response.ExpireTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 290, 300);
        }

        [Fact]
        public void InitFailsOnAnEmptyAppIdAndSucceedsOnceAfter()
        {
            Assert.False(Sdk360PayHelper.Init(Env("")));
            Assert.True(Sdk360PayHelper.Init(Env()));
            // A second native init would fail, so true again means the helper did not repeat it.
            Assert.True(Sdk360PayHelper.Init(Env()));
        }

        [Fact]
        public void CreateQrcodeOrderAnswersWithAnOrderOrAnError()
        {
            Sdk360PayHelper.Init(Env());
            AssertCreated(Sdk360PayHelper.CreateQrcodeOrder(Request()));
            // An empty order id gets an error answer: ticket 0, a nonzero errno and a message.
            var failed = Sdk360PayHelper.CreateQrcodeOrder(Request(""));
            Assert.Equal(0u, failed.Ticket);
            Assert.NotEqual(0u, failed.Errno);
            Assert.False(string.IsNullOrEmpty(failed.Msg));
        }

        [Fact]
        public async Task CreateQrcodeOrderAsyncCompletesWithTheOrder()
        {
            Sdk360PayHelper.Init(Env());
            var task = Sdk360PayHelper.CreateQrcodeOrderAsync(Request());
            // Fails after five seconds instead of hanging if the task never completes.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            AssertCreated(await task);
        }

        [Fact]
        public void PayStatusChangedReachesTheOrderUntilItIsHandledOrUninit()
        {
            Sdk360PayHelper.Init(Env());
            var request = Request();
            var ticket = Sdk360PayHelper.CreateQrcodeOrder(request).Ticket;

            SDK360Stub_ReportStatus(ticket, Sdk360PayStatus.PaidAfterNotify, Sdk360PayChannel.Ali);
            // Checked right after the stub call, so the test expects the event raised before that
            // call returns.
            var e = Assert.Single(events);
            // The helper keeps the very request object for the ticket and hands it back in the
            // event.
            Assert.Same(request, e.OrderContext.OrderRequest);
            Assert.Equal(Sdk360PayStatus.PaidAfterNotify, e.PayStatus);
            Assert.Equal(Sdk360PayChannel.Ali, e.PayChannel);

            SDK360Stub_ReportStatus(ticket, Sdk360PayStatus.Success, Sdk360PayChannel.Wx);
            SDK360Stub_ReportStatus(ticket, Sdk360PayStatus.Success, Sdk360PayChannel.Wx);
            // The first Success is delivered and handled; the second is not delivered.
            Assert.Equal(2, events.Count);

            ticket = Sdk360PayHelper.CreateQrcodeOrder(Request()).Ticket;
            Sdk360PayHelper.Uninit();
            SDK360Stub_ReportStatus(ticket, Sdk360PayStatus.PaidAfterNotify, Sdk360PayChannel.Wx);
            // After Uninit, reports for a ticket created before it no longer reach the subscriber.
            Assert.Equal(2, events.Count);
        }
    }
}
