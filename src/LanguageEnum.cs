/*
 * Language codes with en and us as separate entries, plus a Gibberish entry.
 */
using UnityEngine;

public enum LanguageEnum
{
    de,
    en,
    es,
    fr,
    it,
    pt,
    ru,
    us,

    Gibberish
}
