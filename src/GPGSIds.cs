/*
 * Static holder for Google Play Games achievement identifier string constants.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string achievement_off_the_mark = "ACHIEVEMENT_ID_PLACEHOLDER";
}
