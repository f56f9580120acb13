/*
 * Billing support states; Unknow is zero, so it is the default value.
 */
namespace elbeRo.IAP
{
    public enum BillingSupport
    {
        Unknow,
        Pending,
        Yes,
        No
    }
}
