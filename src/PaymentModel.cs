public enum PaymentModel
{
    Free, Ads, Premium, FreeInsale
}
