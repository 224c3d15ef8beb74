public enum PurchaseResult
{
    None, Purchased, Failed, Complete
}
