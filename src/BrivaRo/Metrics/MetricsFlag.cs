/*
 * Bit flags that tag metrics events. Each value is a distinct power of two, so categories and the
 * two providers combine by bitwise OR, and None is zero.
 */
using System;

namespace BrivaRo.Metrics
{
    [Flags]
    public enum MetricsFlag
    {
        None                = 0,
        CAT_ECONOMY         = 1,
        CAT_GAMEPLAY        = 2,
        CAT_ADVERT          = 4,
        CAT_FTUX            = 8,
        CAT_STARTMATCH      = 16,
        CAT_IN_MATCH        = 32,
        CAT_ENDMATCH        = 64,
        CAT_BOOT            = 128,
        CAT_SOCIAL          = 256,
        CAT_PROPERTIES      = 512,
        CAT_NOTIFICATIONS   = 1024,
        PROVIDER_FLURRY     = 2048,
        PROVIDER_EXPONEA    = 4096
    }
}
