/*
 * Store operation outcomes. Success is zero, so default(eStoreStatus) reads as Success, and 1
 * through 10 are the non-success cases.
 */
namespace GSStore
{
    public enum eStoreStatus
    {
        Success             = 0,
        Failed              = 1,
        InsufficentFunds    = 2,
        Canceled            = 3,
        MaxQuantity         = 4,
        ValidationFailed    = 5,
        BadReceipt          = 6,
        UnknownItem         = 7,
        NotReady            = 8,
        TimedOut            = 9,
        NoStore             = 10
    }
}
