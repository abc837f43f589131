/*
 * Stand-in for the native pay SDK (Sdk_360\x64\360Lysdk64.dll and Sdk_360\x86\360Lysdk.dll), the
 * client of a billing service that can't be had here. It keeps orders in memory, makes up a
 * QR-code address with no host name, and answers unpaid: it never reports a payment by itself.
 * Only tests call SDK360Stub_ReportStatus, which reports a status change of an order.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#pragma pack(push, 1)
typedef struct
{
    uint32_t dwSize;
    uint16_t wszAppId[128];
    uint64_t u64Qid;
} EnvInfo;

typedef struct
{
    uint32_t dwSize;
    uint16_t wszOrderId[40];
    uint32_t dwAmount;
    int64_t tOrderCreateTime;
    uint16_t wszUserId[40];
    uint16_t wszProductId[40];
    uint16_t wszProductDescription[50];
    uint16_t wszAttach[128];
    uint32_t dwDeductionType;
    uint32_t dwDeductionAmount;
    uint32_t dwDeductionPeriod;
    int64_t tFirstDeductionTime;
    uint16_t wszContractNotify[1374];
} OderRequest;
#pragma pack(pop)

typedef struct
{
    uint32_t dwSize;
    uint32_t dwTicket;
    uint32_t nErrno;
    uint16_t wszMsg[128];
    uint16_t wszQrCode[2048];
    uint32_t dwAmount;
    int64_t tExpireTime;
    uint32_t dwLive;
} OderResponse;

typedef void (*SDK360_PAYSTATUS_CALLBACK)(uint32_t dwTicket, int iOderStatus, int iPayChanel);
typedef void (*SDK360_ORDERRESULT_CALLBACK)(uint32_t dwTicket, OderResponse *fpOderResponse);

typedef struct Order
{
    uint32_t ticket;
    SDK360_PAYSTATUS_CALLBACK callback;
    struct Order *next;
} Order;

typedef struct
{
    SDK360_ORDERRESULT_CALLBACK callback;
    OderResponse response;
} OrderResult;

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_init;
static uint32_t s_lastTicket;
static Order *s_orders;

/* Appends an ASCII string to a UTF-16 buffer of size characters, keeping it terminated. */
static void append(uint16_t *dst, size_t size, const char *src)
{
    size_t len = 0;
    while (len < size - 1 && dst[len])
        len++;
    while (len < size - 1 && *src)
        dst[len++] = (unsigned char)*src++;
    dst[len] = 0;
}

static void appendWide(uint16_t *dst, size_t size, const uint16_t *src, size_t srcSize)
{
    size_t len = 0, i = 0;
    while (len < size - 1 && dst[len])
        len++;
    while (len < size - 1 && i < srcSize && src[i])
        dst[len++] = src[i++];
    dst[len] = 0;
}

static int isZero(const uint16_t *s)
{
    return s[0] == '0' && s[1] == 0;
}

/* Removes the order of a ticket; 0 when it was kept, -1 when unknown. Called under the lock. */
static int removeOrder(uint32_t ticket)
{
    for (Order **p = &s_orders; *p; p = &(*p)->next)
    {
        if ((*p)->ticket == ticket)
        {
            Order *order = *p;
            *p = order->next;
            free(order);
            return 0;
        }
    }
    return -1;
}

int SDK360_Init(EnvInfo pEnvInfo)
{
    if (pEnvInfo.dwSize != sizeof(EnvInfo) || pEnvInfo.wszAppId[0] == 0)
        return -1;
    pthread_mutex_lock(&s_lock);
    int result = s_init ? 1 : 0;
    s_init = 1;
    pthread_mutex_unlock(&s_lock);
    return result;
}

int SDK360_UnInit(void)
{
    pthread_mutex_lock(&s_lock);
    int result = s_init ? 0 : 1;
    s_init = 0;
    while (s_orders)
        removeOrder(s_orders->ticket);
    pthread_mutex_unlock(&s_lock);
    return result;
}

/* Checks the request, keeps the order and fills the response; returns the ticket, 0 on error. */
static uint32_t createOrder(const OderRequest *request, OderResponse *response, SDK360_PAYSTATUS_CALLBACK callback)
{
    memset(response, 0, sizeof(*response));
    response->dwSize = sizeof(*response);
    const char *error = NULL;
    pthread_mutex_lock(&s_lock);
    if (!s_init)
        error = "SDK not initialised";
    else if (request->dwSize != sizeof(OderRequest))
        error = "invalid request size";
    else if (request->wszOrderId[0] == 0)
        error = "empty order id";
    else if (request->dwAmount == 0)
        error = "amount is 0";
    else if (request->wszUserId[0] == 0 || isZero(request->wszUserId))
        error = "invalid user id";
    if (error)
    {
        response->nErrno = s_init ? 2 : 1;
        pthread_mutex_unlock(&s_lock);
        append(response->wszMsg, 128, error);
        return 0;
    }
    Order *order = malloc(sizeof(Order));
    order->ticket = ++s_lastTicket;
    order->callback = callback;
    order->next = s_orders;
    s_orders = order;
    response->dwTicket = order->ticket;
    pthread_mutex_unlock(&s_lock);

    char piece[64];
    response->dwAmount = request->dwAmount;
    response->dwLive = 300;
    response->tExpireTime = (int64_t)time(NULL) + response->dwLive;
    snprintf(piece, sizeof(piece), "pay360stub:ticket=%u;order=", (unsigned)response->dwTicket);
    append(response->wszQrCode, 2048, piece);
    appendWide(response->wszQrCode, 2048, request->wszOrderId, 40);
    snprintf(piece, sizeof(piece), ";amount=%u", (unsigned)request->dwAmount);
    append(response->wszQrCode, 2048, piece);
    return response->dwTicket;
}

uint32_t SDK360_Pay(OderRequest fpOrderRequest, OderResponse *fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack)
{
    return createOrder(&fpOrderRequest, fpOrderResponse, fnPayStatusCallBack);
}

static void *deliverOrderResult(void *argument)
{
    OrderResult *result = argument;
    result->callback(result->response.dwTicket, &result->response);
    free(result);
    return NULL;
}

uint32_t SDK360_AsyncPay(OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback,
                         SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback)
{
    OrderResult *result = malloc(sizeof(OrderResult));
    result->callback = fnOrderResultCallback;
    uint32_t ticket = createOrder(&fpOrderRequest, &result->response, fnPayStatusCallback);
    pthread_t thread;
    pthread_create(&thread, NULL, deliverOrderResult, result);
    pthread_detach(thread);
    return ticket;
}

int SDK360_CancelPay(uint32_t dwTicket)
{
    pthread_mutex_lock(&s_lock);
    int result = removeOrder(dwTicket);
    pthread_mutex_unlock(&s_lock);
    return result;
}

/* For tests only: reports a status change of an order through its callback, on this thread and
   with no lock held, since a handler may cancel the order. Returns -1 for an unknown ticket. */
int SDK360Stub_ReportStatus(uint32_t dwTicket, int iOderStatus, int iPayChanel)
{
    SDK360_PAYSTATUS_CALLBACK callback = NULL;
    pthread_mutex_lock(&s_lock);
    for (Order *order = s_orders; order; order = order->next)
        if (order->ticket == dwTicket)
            callback = order->callback;
    pthread_mutex_unlock(&s_lock);
    if (!callback)
        return -1;
    callback(dwTicket, iOderStatus, iPayChanel);
    return 0;
}
