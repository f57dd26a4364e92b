/*
 * Contract for ad provider components: platform check, setup, availability check, and showing an
 * advert that reports a result.
 */
using UnityEngine;

public abstract class BaseAdModule : MonoBehaviour
{
	public enum AdModuleResult
	{
		Complete,
		Aborted,
		Error
	}

	public abstract bool IsPlatformValid();
	public abstract void Initialise();
	public abstract bool IsAdAvailable();
	public abstract void ShowAdvert(System.Action<AdModuleResult> lCallback);
}
