/*
 * Dresses a puck's CharacterBuilder from asset names. BuildCharacterForPuck builds the head first,
 * since the head asset name decides the body type. It then looks the kit name up among serialized
 * KitDefinitions. A match is turned into layered KitData, with base, pattern and trim colours and
 * a goalkeeper override. Otherwise the kit name is used directly as the torso texture, together
 * with the given mesh. A tattoo skin is applied last.
 */
using UnityEngine;
using System;

public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
	[SerializeField]
	private KitBuilder m_KitBuilder;

	[SerializeField]
	private KitDefinition[] m_KitDefinitions;

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so any index of the head list can be
	/// picked. An empty list would index out of range.
	/// </summary>
	CharacterBuilder.HeadData GetRandomHead()
	{
		// Pick a random head mesh.
		CharacterBuilder.HeadData headSelection;
		headSelection = new CharacterBuilder.HeadData();
		headSelection.Create();

		string[] allHeadNames = GameAssetBundles.Generic_Players.Head.Mesh.NAMES_ARRAY;
		headSelection.headMesh.assetName = allHeadNames[UnityEngine.Random.Range(0, allHeadNames.Length)];

		return headSelection;
	}

	private CharacterBuilder.KitData BuildKitDataFromDefinition(KitDefinition lKitDefinition, bool lIsFemale)
	{
		CharacterBuilder.KitData lKitData;
		lKitData = new CharacterBuilder.KitData ();
		lKitData.Create ();

		KitDefinition.LayerDef lLayerDefinition = lKitDefinition.GetLayer(KitDefinition.KitLayerEnum.BASE);

		if (lIsFemale)
		{
			lKitData.bodyType = CharacterBuilder.eBodyType.FEMALE;
		}

		// Boots take the base colour, but they get no trim layer further down.
		lKitData.torso.baseColor = lLayerDefinition.baseColour;
		lKitData.shorts.baseColor = lLayerDefinition.baseColour;
		lKitData.socks.baseColor = lLayerDefinition.baseColour;
		lKitData.boots.baseColor = lLayerDefinition.baseColour;

		lKitData.torso.baseLayer = new CharacterBuilder.AssetSelection();
		lKitData.torso.baseLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_BASE_TORSO_TINT_01;

		lLayerDefinition = lKitDefinition.GetLayer(KitDefinition.KitLayerEnum.PATTERN);

		// Only these two mask names add a torso pattern layer. Any other PATTERN mask leaves
		// patternLayer as Create set it.
		if (lLayerDefinition.mask.name.Equals("Vertkit_Torso"))
		{
			lKitData.torso.patternLayer = new CharacterBuilder.AssetSelection();
			lKitData.torso.patternLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_VERTICAL_TORSO_TINT_03;
			lKitData.torso.patternColor = lLayerDefinition.baseColour;
		}
		else if (lLayerDefinition.mask.name.Equals("Checkkit_Torso"))
		{
			lKitData.torso.patternLayer = new CharacterBuilder.AssetSelection();
			lKitData.torso.patternLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_CHEQUE_TORSO_TINT_02;
			lKitData.torso.patternColor = lLayerDefinition.baseColour;
		}

		// One trim colour from the TRIM layer is shared by torso, shorts and socks, each with its
		// own mask texture.
		lLayerDefinition = lKitDefinition.GetLayer(KitDefinition.KitLayerEnum.TRIM);

		lKitData.torso.trimLayer = new CharacterBuilder.AssetSelection();
		lKitData.torso.trimLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_TORSO_TRIM_MSK_03;
		lKitData.torso.trimColor = lLayerDefinition.baseColour;

		lKitData.shorts.trimLayer = new CharacterBuilder.AssetSelection();
		lKitData.shorts.trimLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_SHORTS_TRIM_MSK_01;
		lKitData.shorts.trimColor = lLayerDefinition.baseColour;

		lKitData.socks.trimLayer = new CharacterBuilder.AssetSelection();
		lKitData.socks.trimLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_SOCK_TRIM_MSK_02;
		lKitData.socks.trimColor = lLayerDefinition.baseColour;

		return lKitData;
	}

	/// <summary>
	/// The kit mesh argument is only used when lKitName matches no KitDefinition. A matched
	/// definition relies on the default mesh from Create.
	/// </summary>
	public void BuildCharacterForPuck(Puck lPlayer, string lHeadAssetName, string lKitName, string lKitMeshAssetName, string lTatooTextureAssetName, bool lUseGoalKeeperGloves = false)
	{
		CharacterBuilder lCharacterBuilder = lPlayer.GetComponentInChildren<CharacterBuilder>();

		CharacterBuilder.HeadData lplayerHead = new CharacterBuilder.HeadData();
		lplayerHead.Create ();

		lplayerHead.headMesh.assetName = lHeadAssetName.ToLower();

		lCharacterBuilder.BuildHeadAndSetSkinColour(lplayerHead);

		// The check runs on the lower-cased name, so "Head_FEM_02" also counts as female.
		bool lIsFemale = lplayerHead.headMesh.assetName.Contains("_fem");

		KitDefinition lKitDefinition = GetKitDefinition(lKitName);

		if (lKitDefinition != null)
		{
			CharacterBuilder.KitData lKitData = BuildKitDataFromDefinition(lKitDefinition, lIsFemale);
			lKitData.useGoalkeeperGloves = lUseGoalKeeperGloves;

			// Only do this for the goalkeeper
			TryModifyKitSelectionForGoalkeeper(ref lKitData, lPlayer);

			lCharacterBuilder.BuildKit(lKitData);
		}
		else
		{
			// Fallback path: lKitName is treated as a torso texture asset name, not a definition
			// name.
			CharacterBuilder.KitData lKitData;
			lKitData = new CharacterBuilder.KitData();
			lKitData.Create();
			lKitData.useGoalkeeperGloves = lUseGoalKeeperGloves;

			// If selected head is a female head us female body
			if (lIsFemale)
			{
				lKitData.bodyType = CharacterBuilder.eBodyType.FEMALE;
			}

			lKitData.torso.baseLayer = new CharacterBuilder.AssetSelection();
			lKitData.torso.baseLayer.assetName = lKitName;

			lKitData.kitMesh = new CharacterBuilder.AssetSelection();
			lKitData.kitMesh.assetName = lKitMeshAssetName;

			lCharacterBuilder.BuildKit(lKitData);
		}

		CharacterBuilder.SkinData lSkinData;
		lSkinData = new CharacterBuilder.SkinData();
		lSkinData.Create();

		lSkinData.tattoo.assetName = lTatooTextureAssetName;

		lCharacterBuilder.BuildSkin(lSkinData);
	}

	/// <summary>
	/// Only reached on the definition path, where baseLayer has already been created. The base
	/// texture is swapped while the baseLayer object itself is kept.
	/// </summary>
	private void TryModifyKitSelectionForGoalkeeper(ref CharacterBuilder.KitData lKitData, Puck lPuck)
	{
		if (lKitData.useGoalkeeperGloves)
		{
			RemoveAllKitLayers(ref lKitData.torso);
			RemoveAllKitLayers(ref lKitData.shorts);
			RemoveAllKitLayers(ref lKitData.socks);

			// Blue-team goalkeepers get GOALIE_B, and every other team gets GOALIE_A.
			if (lPuck.Team.Team == ETeam.BLUE)
			{
				lKitData.torso.baseLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_GOALIE_B;
			}
			else
			{
				lKitData.torso.baseLayer.assetName = GameAssetBundles.Generic_Players.Kit.Textures.GEN_KIT_GOALIE_A;
			}
		}
	}

	private void RemoveAllKitLayers(ref CharacterBuilder.KitAssetSelection lKitAssetSelection)
	{
		lKitAssetSelection.patternLayer = null;
		lKitAssetSelection.trimLayer = null;

		// A white base colour replaces the definition's tint, so the goalie texture does not keep
		// the outfield base colour.
		lKitAssetSelection.baseColor = Color.white;
	}

	/// <summary>
	/// Case-sensitive exact match on the asset name. The first match wins, and null means the
	/// fallback kit path is used.
	/// </summary>
	private KitDefinition GetKitDefinition(string lKitName)
	{
		for (int i = 0; i < m_KitDefinitions.Length; i++)
		{
			if (m_KitDefinitions [i].name.Equals (lKitName))
			{
				return m_KitDefinitions [i];
			}
		}

		return null;
	}
}
