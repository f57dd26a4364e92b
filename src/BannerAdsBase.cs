/*
 * Base banner that calls virtual Setup each time it is enabled; CanDisplay defaults to true.
 */
using UnityEngine;

public class BannerAdsBase : MonoBehaviour
{
    public void OnEnable()
    {
        Setup();
    }

    public virtual void Setup()
    {
    }

    public virtual bool CanDisplay()
    {
        return true;
    }
}
