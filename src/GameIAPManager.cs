/*
 * Game-specific IAP manager that adds a UnityIAPProvider component to its own GameObject. Instance
 * casts the shared IAPManager singleton.
 */
using UnityEngine;
using EvneDor.Fenmevo.PurchaseResponses;
using BrivaRo.Store;
using UnityEngine.SocialPlatforms;
/// <summary>
/// Game IAP manager.
/// </summary>
class GameIAPManager : IAPManager
{
	public GameIAPManager Instance
	{
		get{return (GameIAPManager)SingletonMonoBehaviour<IAPManager>.Instance;}
	}
	
    protected override IAPProvider CreateIAPProvider()
    {
		return gameObject.AddComponent<UnityIAPProvider>();
    }
}
