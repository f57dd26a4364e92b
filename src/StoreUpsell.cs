/*
 * Upsell popup whose OK button closes it and then opens the CountryUpsell screen.
 */
using UnityEngine;
using FyberPlugin;

public class StoreUpsell : BulletinPopup
{
	protected override string m_ScreenName { get { return "KitsUpsellInner"; } }

	public override void ShowMenu()
	{
		base.ShowMenu();
	}

	public void Event_OkButton()
	{
		HideMenu();

		SingletonMonoBehaviour<UI>.Instance.GetScreen<CountryUpsell>().ShowMenu();
	}
}
