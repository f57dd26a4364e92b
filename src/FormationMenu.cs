/*
 * Builds one tile per formation in the controller's list at setup. On each show it refreshes those
 * tiles so the active formation is marked and each tile reports selection back here. Setup must
 * run before ShowMenu, because PopulateFormations reads the tile array that GenerateFormationTiles
 * fills. Picking a tile saves it as the player's formation, raises the static OnFormationSelection
 * event and closes the popup.
 */
using System;
using BriviRix;
using IxmeZa;
using UnityEngine;

public class FormationMenu : UIPopup
{
	public static Action OnFormationSelection;

	[Header("Formation Tiles")]
	[SerializeField]
	private FormationTile m_TileTemplate;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIScrollView m_ScrollView;

	private BriviRix.Formation m_ActiveFormation;

	private FormationTile[] m_FormationTileCollection;

	protected override string m_ScreenName
	{
		get
		{
			return "FormationInner";
		}
	}

	public override void Setup(UI lUI)
	{
		base.Setup(lUI);
		GenerateFormationTiles();
	}

	public void ShowMenu(BriviRix.Formation lActiveFormation)
	{
		base.ShowMenu();
		TutorialPointer.Instance.HideAll();
		m_ActiveFormation = lActiveFormation;
		PopulateFormations();
	}

	private void GenerateFormationTiles()
	{
		int count = FormationController.Instance.FormationList.Count;
		// The array is sized to the whole list so each tile keeps the index of its formation;
		// slots for null list entries stay null.
		m_FormationTileCollection = new FormationTile[count];
		for (int i = 0; i < count; i++)
		{
			BriviRix.Formation formationFromList = FormationController.Instance.GetFormationFromList(i);
			if (formationFromList != null)
			{
				FormationTile formationTile = UnityEngine.Object.Instantiate(m_TileTemplate);
				Generic.ObjectAttach(formationTile.transform, m_Grid.transform);
				m_FormationTileCollection[i] = formationTile;
			}
		}
	}

	private void PopulateFormations()
	{
		for (int i = 0; i < FormationController.Instance.FormationList.Count; i++)
		{
			BriviRix.Formation formationFromList = FormationController.Instance.GetFormationFromList(i);
			if (formationFromList != null)
			{
				// This relies on the list having the same length, with nulls at the same indices,
				// as when the tiles were generated.
				FormationTile formationTile = m_FormationTileCollection[i];
				// A tile counts as active only if it holds the same object reference passed to
				// ShowMenu.
				formationTile.SetFormation(formationFromList, formationFromList == m_ActiveFormation, FormationSelected);
			}
		}
		// The grid is laid out after the refresh and the scroll view is returned to its start.
		m_Grid.Reposition();
		m_ScrollView.ResetPosition();
	}

	public override void HideMenu()
	{
		base.HideMenu();
	}

	private void FormationSelected(BriviRix.Formation lFormation)
	{
		// The formation is stored before the event fires, so listeners read the new value.
		BigDataController.Instance.PlayerData.UserFormation = lFormation;
		if (FormationMenu.OnFormationSelection != null)
		{
			FormationMenu.OnFormationSelection();
		}
		HideMenu();
	}
}
