/*
 * Contract for items with a bool update hook and a post-load fixup that returns an item.
 */
using UnityEngine;

public interface IBigDataItemUpdatable
{
    bool OnBigDataUpdate();
    IBigDataItemUpdatable OnPostLoadFixup(BigDataController lBigDataController);
}
