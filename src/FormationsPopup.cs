/*
 * Shows a scrollable row of pitch previews, one for each serialized formation that has a matching
 * store item, and lets the player apply a free or owned formation or buy one. Setup waits for the
 * store manager's data-updated event, runs only once, and keys the previews by store short code.
 * The centring helper reports which preview is in view; that choice sets whether the Apply button
 * shows and is the preview ButtonEvent_ApplyFormation acts on. A successful purchase makes the
 * bought formation active at once and opens the purchase popup.
 */
using System.Collections.Generic;
using BriviRix;
using GameSparks.Core;
using UnityEngine;

public class FormationsPopup : UIPopup
{
	[SerializeField]
	private global::BriviRix.Formation[] m_Formations;

	[SerializeField]
	private GameObject m_PitchPrefab;

	[SerializeField]
	private UITable m_PitchScroller;

	[SerializeField]
	private UICenterOnChild m_CentreDetector;

	[SerializeField]
	private GameObject m_ApplyButton;

	private Dictionary<string, FormationPreview> m_FormationPreviews;

	private FormationPreview m_VisibleFormation;

	/// <summary>
	/// Stops later store updates from creating more previews or adding a duplicate dictionary key.
	/// </summary>
	private bool m_Initialised;

	protected override string m_ScreenName
	{
		get
		{
			return "FormationsInner";
		}
	}

	public override void Start()
	{
		// Previews are created only after store data arrives, not when the popup starts.
		FenmevoGSStoreManager.OnStoreDataUpdated += Initialise;
	}

	private void Initialise(FenmevoGSStoreManager lStore)
	{
		if (m_Initialised)
		{
			return;
		}
		m_Initialised = true;
		m_FormationPreviews = new Dictionary<string, FormationPreview>();
		for (int i = 0; i < m_Formations.Length; i++)
		{
			GSStore.StoreItem storeItem = FenmevoGSStoreManager.Instance.FindItem(m_Formations[i].FormationId);
			// A formation with no store item is skipped, but the index and total passed to Init
			// still count the full serialized array.
			if (storeItem == null)
			{
				Debug.LogError("Could not find formation store item with id " + m_Formations[i].FormationId);
				continue;
			}
			GameObject lPreviewObject = UnityEngine.Object.Instantiate(m_PitchPrefab, m_PitchScroller.transform, false);
			lPreviewObject.name = m_Formations[i].name;
			string activeFormationId = FormationController.Instance.GetActiveFormationId();
			FormationPreview.eFormationAvailability lAvailability = FormationPreview.eFormationAvailability.NOT_PURCHASED;
			// Active takes precedence over owned, and anything else is not purchased. The active
			// id is compared with the store short code, so both must use the same values.
			if (activeFormationId.Equals(storeItem.ShortCode))
			{
				lAvailability = FormationPreview.eFormationAvailability.ACTIVE;
			}
			else if (FormationController.Instance.CheckFormationOwned(storeItem.ShortCode))
			{
				lAvailability = FormationPreview.eFormationAvailability.PURCHASED;
			}
			FormationPreview lPreview = lPreviewObject.GetComponent<FormationPreview>();
			lPreview.Init(m_Formations[i], storeItem, i, m_Formations.Length, lAvailability);
			lPreview.onPurchaseAttempt += Event_PurchaseFormation;
			m_FormationPreviews.Add(storeItem.ShortCode, lPreview);
		}
		m_PitchScroller.repositionNow = true;
		m_PitchScroller.Reposition();
		m_CentreDetector.onCenter += OnVisibleFormationChanged;
		// The view starts on the first preview. At least one child must exist, or GetChild(0)
		// throws.
		m_CentreDetector.CenterOn(m_PitchScroller.transform.GetChild(0));
	}

	private void OnVisibleFormationChanged(GameObject lVisibleObject)
	{
		FormationPreview lPreview = lVisibleObject.GetComponent<FormationPreview>();
		m_VisibleFormation = lPreview;
		// Apply shows only if the centred preview is not already active and is either free (Cost
		// <= 0) or owned. For example, a cost-0 formation that is not active shows the button.
		bool lShowApply = !FormationController.Instance.GetActiveFormationId().Equals(lPreview.StoreItem.ShortCode);
		if (lShowApply)
		{
			lShowApply = lPreview.StoreItem.Cost <= 0 || FormationController.Instance.CheckFormationOwned(lPreview.StoreItem.ShortCode);
		}
		m_ApplyButton.SetActive(lShowApply);
	}

	public void ButtonEvent_ApplyFormation()
	{
		string formationId = m_VisibleFormation.getFormationId();
		if (FormationController.Instance.CheckFormationOwned(formationId) || m_VisibleFormation.StoreItem.Cost <= 0)
		{
			// The old active preview drops back to PURCHASED first. The player's ActiveFormationId
			// must be a key in the preview dictionary for this lookup to succeed.
			m_FormationPreviews[BigDataController.Instance.PlayerData.ActiveFormationId].setStatus(FormationPreview.eFormationAvailability.PURCHASED, true);
			BigDataController.Instance.PlayerData.ActiveFormationId = formationId;
			m_ApplyButton.SetActive(false);
			m_VisibleFormation.setStatus(FormationPreview.eFormationAvailability.ACTIVE, false);
		}
	}

	public void ButtonEvent_Back()
	{
		// Saving before hiding stores any change of active formation made in this popup.
		BigDataController.Instance.SaveAllData();
		HideMenu();
	}

	private void Event_PurchaseFormation(GSStore.StoreItem lItem)
	{
		FenmevoGSStoreManager.Instance.Purchase(lItem, 1, delegate (string lItemID, GSStore.eStoreStatus lStoreStatus, GSData lAdditionalData)
		{
			if (lStoreStatus == GSStore.eStoreStatus.Success)
			{
				// Same order as applying: the old active preview is reverted, then the bought item
				// becomes active with no separate ownership check.
				m_FormationPreviews[FormationController.Instance.GetActiveFormationId()].setStatus(FormationPreview.eFormationAvailability.PURCHASED, false);
				BigDataController.Instance.PlayerData.ActiveFormationId = lItem.ShortCode;
				m_FormationPreviews[lItem.ShortCode].setStatus(FormationPreview.eFormationAvailability.ACTIVE, false);
				FormationsPurchasePopup screen = UI.Instance.GetScreen<FormationsPurchasePopup>();
				if (screen != null)
				{
					screen.ShowMenu(FormationController.Instance.GetFormation(lItem.ShortCode));
				}
			}
			else
			{
				Debug.LogError("Error purchasing formation: " + lStoreStatus);
				// On failure the store manager shows its own failure message and preview states
				// stay as they were.
				FenmevoGSStoreManager.Instance.FailedMessage(lItem.ShortCode, lStoreStatus);
			}
		}, "Formations");
	}
}
