using System.Collections.Generic;
using EvneDor.CloudDocument.Core;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The cloud-save conflict popup: it shows both saves, cannot be closed until one is chosen, and
/// hands the chosen one on as it closes.
/// </summary>
public class CloudConflictTests
{
	[Fact]
	public void OnlyChoosingASaveClosesThePopupAndTheChoiceIsHandedOn()
	{
		MainSceneBoot.ToMainMenu();
		CloudConflictPopup lPopup = UI.Instance.GetScreen<CloudConflictPopup>();
		Wallet lWallet = new Wallet();
		lWallet.GetCurrency(CurrencyData.eType.SOFT).Award(750);
		CloudDocument lLocal = new CloudDocument { Content = new Dictionary<string, object>(), Timestamp = 1000 };
		CloudDocument lRemote = new CloudDocument { Content = new Dictionary<string, object> { { "PlayerWalletData", JsonConvert.SerializeObject(lWallet) } }, Timestamp = 2000 };
		CloudDocument lChosen = null;

		lPopup.ShowMenu(lLocal, lRemote, lDocument => lChosen = lDocument);
		lPopup.CloseMenu();
		Engine.RunFrames(10);
		Assert.True(lPopup.IsScreenActive);
		Assert.Equal("750", ((CloudDocumentSummary)MainSceneBoot.Get(lPopup, "m_RemoteSummary")).transform.Find("m_CoinsLabel").GetComponent<UILabel>().text);

		lPopup.ButtonEvent_RemoteSelected();
		Engine.RunFrames(10);

		Assert.Same(lRemote, lChosen);
		Assert.False(lPopup.IsScreenActive);
	}
}
