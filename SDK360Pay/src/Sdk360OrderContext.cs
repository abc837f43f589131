/*
 * Pairs an order request with its SDK response; the helper keeps one per ticket.
 */
using SDK360Pay.Models;

namespace SDK360Pay
{
    public class Sdk360OrderContext
    {
        public Sdk360OrderRequest OrderRequest { get; internal set; }
        public Sdk360OrderResponse OrderResponse { get; internal set; }
    }
}
