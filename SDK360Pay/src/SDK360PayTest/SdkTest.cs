/*
 * Sample run of the helper. It subscribes to status changes, initializes the SDK, creates one
 * synchronous QR-code order, and prints either the QR content or the error.
 */
using System;
using SDK360Pay;
using SDK360Pay.Models;

namespace SDK360PayTest
{
    public class SdkTest
    {
        public static void Do()
        {
            // Removing the handler before adding it stops repeated Do() calls from subscribing it
            // twice. Removing a handler that is not subscribed does nothing.
            Sdk360PayHelper.PayStatusChanged -= Sdk360PayHelper_PayStatusChanged;
            Sdk360PayHelper.PayStatusChanged += Sdk360PayHelper_PayStatusChanged;

            if (!Sdk360PayHelper.Init(new Sdk360Env()
            {
                AppId = "YOUR_APP_ID",
                Qid = 1404662562
            }))
            {
                Console.WriteLine("sdk初始化失败");
                return;
            }

            var orderRequest = new Sdk360OrderRequest();
            // The id is a 17-digit timestamp plus a random number from 1000 to 9998, giving 21
            // characters, which fits the 40-character buffer.
            orderRequest.OrderId = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 9999).ToString();
            orderRequest.Amount = 1;
            orderRequest.OrderCreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            orderRequest.UserId = "100000";
            orderRequest.ProductId = "5";
            orderRequest.ProductDescription = "超级会员";

            var response = Sdk360PayHelper.CreateQrcodeOrder(orderRequest);
            if (response.Errno == 0)
            {
                Console.WriteLine($"支付二维码：{response.QrCode}");
            }
            else
            {
                Console.WriteLine($"创建订单失败：{response.Errno} - {response.Msg}");
            }
        }

        private static void Sdk360PayHelper_PayStatusChanged(Sdk360PayStatusChangedEventArgs e)
        {
            if (e.PayStatus == Sdk360PayStatus.PaidAfterNotify)
            {
                Console.WriteLine("支付成功-等待权益到账-" + e.OrderContext.OrderRequest.OrderId);
            }
            else if (e.PayStatus == Sdk360PayStatus.Success)
            {
                Console.WriteLine("支付成功-权益已到账-" + e.OrderContext.OrderRequest.OrderId);
                // Setting Handled makes the helper cancel this order and drop it from its table
                // once the handler returns.
                e.Handled = true;
            }
        }
    }
}
