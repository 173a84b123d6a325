// Stand-in for the maker's in-house receipt validation result (NORBENIA.IAP.Validate.PaymentRequest): a plain record, unpaid unless set.
namespace NORBENIA.IAP.Validate
{
    public class PaymentRequest
    {
        public bool paymentResult;
        public string serverRequest = string.Empty;
    }
}
