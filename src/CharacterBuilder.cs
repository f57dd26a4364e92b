/*
 * Builds a football player's look on existing skinned mesh renderers: it swaps in head, hair and
 * kit meshes, gives each renderer its own material copies, and sets skin colour, kit colours,
 * pattern and trim layers and tattoos through shader properties and keywords. Each public Build
 * method works only on objects that belong to a scene. Each first makes sure a helper exists, then
 * asks it for the material references and the asset provider, and only then edits materials. The
 * nested helpers decide how materials are copied: the editor helper clones them and restores the
 * originals on destroy, while the runtime helper uses instanced renderer materials. The material
 * fields are shared state that the helper fills and the Build methods read.
 */
using UnityEngine;

	[ExecuteInEditMode]
	public class CharacterBuilder : MonoBehaviour
	{

		#region Assets

		public enum eBodyType
		{
			MALE,
			FEMALE
		}

		/// <summary>
		/// Maps one head asset to a skin colour. The alpha channel is not opacity: it ends up as
		/// the "_Rim" strength on the skin and head materials.
		/// </summary>
		[System.Serializable]
		public sealed class SkinColourData
		{
			public string headAssetName;
			public Color skinColour = Color.white;
		}

		[System.Serializable]
		public class AssetSelection
		{
			public string assetBundleName;
			public string assetName;
		}

		/// <summary>
		/// Describes up to three texture layers for one kit piece, each with its own tint. A layer
		/// counts as present when its selection object is non-null, even if its asset name is
		/// empty.
		/// </summary>
		[System.Serializable]
		public class KitAssetSelection
		{
			public AssetSelection baseLayer;
			public AssetSelection patternLayer;
			public AssetSelection trimLayer;

			public Color baseColor = Color.white;
			public Color patternColor = Color.white;
			public Color trimColor = Color.white;

			/// <summary>
			/// Fills in only the layers that are still null and keeps any existing selections, so
			/// calling it repeatedly is harmless.
			/// </summary>
			public virtual void ConstructAssetSelections()
			{
				if (baseLayer == null)
				{
					baseLayer = new AssetSelection ();
				}

				if (patternLayer == null)
				{
					patternLayer = new AssetSelection ();
				}

				if (trimLayer == null)
				{
					trimLayer = new AssetSelection ();
				}
			}
		}

		[System.Serializable]
		public struct HeadData 
		{
			public AssetSelection headMesh;

			/// <summary>
			/// Replaces headMesh with a new empty selection even if one was already set.
			/// </summary>
			public void Create()
			{
				headMesh = new AssetSelection ();
			}
		}

		[System.Serializable]
		public struct KitData
		{
			public bool useGoalkeeperGloves;
			public eBodyType bodyType;
            public KitAssetSelection torso;
            public KitAssetSelection shorts;
            public KitAssetSelection socks;
            public KitAssetSelection boots;			

			/// <summary>
			/// Resets the gloves flag to false and the body type to MALE, and gives each piece a
			/// new selection with white tints. ConstructAssetSelections is not called here, so
			/// every layer on each piece stays null.
			/// </summary>
			public void Create()
			{
				useGoalkeeperGloves = false;
				bodyType = eBodyType.MALE;
                torso = new KitAssetSelection();
                shorts = new KitAssetSelection();
                socks = new KitAssetSelection();
                boots = new KitAssetSelection();
            }
		}

		[System.Serializable]
		public struct SkinData
		{
			public AssetSelection tattoo;
			public Color tattooColour;

			/// <summary>
			/// Creates only the tattoo selection; tattooColour keeps its current value, which is
			/// transparent black (0,0,0,0) for a default struct.
			/// </summary>
			public void Create()
			{
				tattoo = new AssetSelection ();
			}
		}

		#endregion

		#region Inspector variables

		[SerializeField, Tooltip("Reference to hair mesh renderer.")]
		private SkinnedMeshRenderer m_HairMeshRenderer;
		[SerializeField, Tooltip("Reference to head mesh renderer.")]
		private SkinnedMeshRenderer m_HeadMeshRenderer;
		[SerializeField, Tooltip("Reference to kit/body mesh renderer.")]
		private SkinnedMeshRenderer m_KitMeshRenderer;
		[SerializeField, Tooltip("Reference to gloves mesh renderer.")]
		private SkinnedMeshRenderer m_GoalieGlovesMeshRenderer;

		[SerializeField, Tooltip("Sets the material on the blinker (if it's there).")]
		private Blinker m_Blinker;

		/// <summary>
		/// Held as a plain Object and cast to SkinColourDatabase when a skin colour is set. If the
		/// field is empty the lookup throws a NullReferenceException; if it holds another type the
		/// cast throws InvalidCastException.
		/// </summary>
		[SerializeField, Tooltip("Reference to the skin colour database.")]
		private Object m_SkinColourDatabase;

		#endregion

		#region Variables

		/// <summary>
		/// Filled by the helper's GetMaterialReferences. Each field stays null if the kit
		/// renderer's materials do not match the expected layout, and every write to these fields
		/// checks for null first.
		/// </summary>
		private Material m_TorsoMaterial;
		private Material m_SkinMaterial;
		private Material m_ShortsMaterial;
		private Material m_SocksMaterial;
		private Material m_BootsMaterial;
		/// <summary>
		/// Set from the head's per-instance materials by SetEyeMaterial and handed to the blinker.
		/// </summary>
		private Material m_EyeMaterial;

		/// <summary>
		/// Guards TryGetMaterialReferences so that the helper runs only once. BuildKit clears it
		/// whenever the kit materials are replaced, so the references are fetched again from the
		/// new materials.
		/// </summary>
		private bool m_HasMaterialReferences;

		#endregion

		#region Helper

		private GameAssetBundleSystem.AssetProvider m_AssetProvider;
		/// <summary>
		/// Null until TryCreateHelper runs in play mode. While it is null, TryGetMaterialReferences
		/// and TryGetAssetProvider do nothing.
		/// </summary>
		private CharacterBuilderHelper m_Helper;

		#endregion

		#region Build

		private void Start()
		{
			// Helper object is required to decouple editor stuff from runtime stuff.
			TryCreateHelper ();
		}

		/// <summary>
		/// Lets the helper undo its changes to the renderers before the helper reference is
		/// dropped.
		/// </summary>
		private void OnDestroy()
		{
			TryDestroyHelper ();
		}

		/// <summary>
		/// Creates a helper only in play mode, and only the runtime variant. An existing helper is
		/// kept.
		/// </summary>
		private void TryCreateHelper()
		{
			if (m_Helper == null && Application.isPlaying)
			{
				m_Helper = new CharacterBuilderHelperRuntime ();
			}
		}

		private void TryDestroyHelper()
		{
			if (m_Helper != null)
			{
				m_Helper.OnDestroy (this);
				m_Helper = null;
			}
		}

		/// <summary>
		/// Loads the head prefab by asset name (with an empty bundle name) and copies its head and
		/// hair meshes onto this character's renderers. Material references and the asset provider
		/// must be ready before LoadAsset and the colour calls run.
		/// </summary>
		public void BuildHeadAndSetSkinColour(HeadData lData)
		{
			// A prefab asset's GameObject has an invalid scene, so these calls leave prefab assets
			// untouched.
			if (this.gameObject.scene.IsValid ())
			{
				TryCreateHelper ();

				TryGetMaterialReferences ();

                TryGetAssetProvider();

                // Load the head prefab and assign the sharedMeshes.
                GameObject lHeadPrefab = m_AssetProvider.LoadAsset<GameObject>(string.Empty, lData.headMesh.assetName);
                
				// Search for head and hair renderers.
				SkinnedMeshRenderer[] lMeshRendererArray = lHeadPrefab.GetComponentsInChildren<SkinnedMeshRenderer> ();
					
				if (lMeshRendererArray != null)
				{
					SkinnedMeshRenderer lHeadMeshRenderer = null;
					SkinnedMeshRenderer lHairMeshRenderer = null;

					// Any renderer whose lower-cased name contains "hair" becomes the hair source,
					// and every other renderer becomes the head source. If several match, the last
					// one wins. For example, "Head_01" and "Hair_Short" split into head and hair.
					foreach(SkinnedMeshRenderer lCurrentRenderer in lMeshRendererArray)
					{
						string lRendererName = lCurrentRenderer.name.ToLower ();
						if (!lRendererName.Contains ("hair"))
						{
							lHeadMeshRenderer = lCurrentRenderer;
						}
						else
						{
							lHairMeshRenderer = lCurrentRenderer;
						}
					}

					// Both a hair and a head renderer must exist in the prefab, otherwise reading
					// sharedMesh from null throws.
					m_HairMeshRenderer.sharedMesh = lHairMeshRenderer.sharedMesh;
					m_HeadMeshRenderer.sharedMesh = lHeadMeshRenderer.sharedMesh;
					// The renamed head renderer doubles as the skin-colour key: SetSkinColour here
					// and in BuildKit looks up the database by this name.
					m_HeadMeshRenderer.name = lData.headMesh.assetName;

                    // Head & Hair material configuration.
                    UpdateHeadMaterials(lHeadMeshRenderer, lHairMeshRenderer);

					//Skin colour configuration.
					SetSkinColour (m_HeadMeshRenderer.name);
				}		
			}
		}

		/// <summary>
		/// The order of steps matters. The body mesh and materials are swapped first, then material
		/// references are fetched from the new materials, and only then are gloves, skin colour,
		/// tints and textures applied. Fetching references earlier would edit the materials that
		/// were just replaced.
		/// </summary>
		public void BuildKit(KitData lData, BriviRix.Teams.TeamData lTeamData)
		{
			if (this.gameObject.scene.IsValid ())
			{
				TryCreateHelper ();

				TryGetAssetProvider ();

                bool lRequiresMaterialChange = false;
                TryApplyBodyType(lData, lTeamData, ref lRequiresMaterialChange);

                // TryApplyBodyType always reports a material change, so this clears the flag and
                // forces a fresh fetch of references.
                m_HasMaterialReferences = !lRequiresMaterialChange;
				TryGetMaterialReferences ();

				TrySetGoalKeeperGloves (lData);

				// Set correct skin colour because it's more optimal to not use a separate skin material.
				SetSkinColour (m_HeadMeshRenderer.name);

				//Prototype stuff
				ApplyColorChangeToMaterial(m_BootsMaterial, new Color(0.25f, 0.25f, 0.25f));

                bool lAddColorToKitMaterials = false;
                if(lAddColorToKitMaterials)
                {
                    ApplyColorChangeToMaterial(m_TorsoMaterial, lData.torso.baseColor);
                    ApplyColorChangeToMaterial(m_ShortsMaterial, lData.shorts.baseColor);
                    ApplyColorChangeToMaterial(m_SocksMaterial, lData.socks.baseColor);
                }
                else
                {
                    ApplyColorChangeToMaterial(m_TorsoMaterial, Color.white);
                    ApplyColorChangeToMaterial(m_ShortsMaterial, Color.white);
                    ApplyColorChangeToMaterial(m_SocksMaterial, Color.white);
                }
				// Kit Patterns and Trim
                TryApplyPatternTrimSelectionToKit(lData.torso, m_TorsoMaterial);
                TryApplyPatternTrimSelectionToKit(lData.shorts, m_ShortsMaterial);
                TryApplyPatternTrimSelectionToKit(lData.socks, m_SocksMaterial);
                
                // Override with team specific base layers
                // The artists will set easier team pieces to just have a white base layer, but we want shirt sponsorship to be team specific
                TryApplyTextureSelection(lData.torso.baseLayer, m_TorsoMaterial);
                TryApplyTextureSelection(lData.torso.baseLayer, m_ShortsMaterial);
                TryApplyTextureSelection(lData.torso.baseLayer, m_SocksMaterial);
            }
		}

        /// <summary>
        /// A kit counts as premium when the default kit's Player object name does not contain "Gen"
        /// (case-sensitive). It returns false when there is no default kit or no Player object.
        /// </summary>
        private bool IsPremiumKitMesh(BriviRix.Teams.TeamData lTeamData)
        {
            bool lPremiumKitMesh = false;
            BriviRix.Teams.TeamData.Kit lDefaultKit = lTeamData.GetDefaultKit();
            
			if(lDefaultKit != null && lDefaultKit.Player != null)
            {
				lPremiumKitMesh = !lDefaultKit.Player.name.Contains("Gen");
            }

            return lPremiumKitMesh;
        }

		/// <summary>
		/// Tattoos reuse the pattern layer of the skin material. A non-empty tattoo asset name
		/// turns that layer on, tints it and loads its texture; anything else turns every layer
		/// off.
		/// </summary>
		public void BuildSkin(SkinData lData)
		{
			if (this.gameObject.scene.IsValid ())
			{ 
				TryCreateHelper ();

				TryGetMaterialReferences ();

				TryGetAssetProvider ();			

				// No tattoo to apply means we should clear the skin material of all layers.
				if (lData.tattoo != null && !string.IsNullOrEmpty(lData.tattoo.assetName))
				{
					EnablePatternLayerOnMaterial (m_SkinMaterial);

					ApplyColorChangeToMaterial (m_SkinMaterial, lData.tattooColour, "_PatternColor");
					TryApplyTextureSelection (lData.tattoo, m_SkinMaterial, "_PatternTex");
				}
				else
				{
					DisableAllLayersOnMaterial (m_SkinMaterial);
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The glove renderer's GameObject is shown or hidden to match the kit flag; nothing
		/// happens when no glove renderer is assigned.
		/// </summary>
		private void TrySetGoalKeeperGloves(KitData lKitData)
		{
			// Goal keeper gloves are unique to the kit line up on both male and female body-types.
			if (m_GoalieGlovesMeshRenderer != null)
			{
				m_GoalieGlovesMeshRenderer.gameObject.SetActive (lKitData.useGoalkeeperGloves);
			}
		}

		// Used for editor and runtime.
		private void SetSkinColour(string lHeadAssetName)
		{
			// Magenta is the fallback when the head name has no database entry, with alpha 1 so
			// the rim strength is full.
			Color lSkinColour = Color.magenta;
			lSkinColour.a = 1.0f;

			SkinColourDatabase lSkinDatabase = (SkinColourDatabase)m_SkinColourDatabase;

			CharacterBuilder.SkinColourData lData = lSkinDatabase.GetData (lHeadAssetName);

			if (lData != null)
			{
				lSkinColour = lData.skinColour;
			}

			// Packed into RGBA.
			ApplySkinColourAndRimStrength (lSkinColour);
		}

		/// <summary>
		/// Gives this character its own copies of the hair and head materials, so that colour and
		/// blink changes don't reach the prefab's shared materials. Either renderer being null logs
		/// an error and returns before anything is assigned.
		/// </summary>
		private void UpdateHeadMaterials(SkinnedMeshRenderer lHeadMeshRenderer, SkinnedMeshRenderer lHairMeshRenderer)
		{
			if (lHeadMeshRenderer == null)
			{
				Debug.LogError ("[CharacterBuilder]::UpdateHeadMaterials given null for lHeadMeshRenderer");
				return;
			}

			if (lHairMeshRenderer == null)
			{
				Debug.LogError ("[CharacterBuilder]::UpdateHeadMaterials given null for lHairMeshRenderer");
				return;
			}

			// Apply safe hair material to avoid instantiating the prefab more than once.
			m_HairMeshRenderer.sharedMaterial = new Material (lHairMeshRenderer.sharedMaterial);

            // Apply safe materials for head, this lets use to modify the material without
            // affecting other instances.
            Material[] lHeadMaterials = lHeadMeshRenderer.sharedMaterials;
            // Only the first two head materials are copied, so the source head renderer needs at
            // least two materials; any further slots are dropped.
            Material[] lHeadMaterialsSafe = new Material[]
            {
                new Material(lHeadMaterials[0]),
                new Material(lHeadMaterials[1]),
            };

            m_HeadMeshRenderer.sharedMaterials = lHeadMaterialsSafe;
			// Get a ref on the device for the blink effect.
			SetEyeMaterial(lHeadMaterialsSafe);
			TrySetBlinkerMaterial();
		}

		/// <summary>
		/// Picks the first material whose name contains "Eye" (case-sensitive). If none matches,
		/// the previous eye material is kept.
		/// </summary>
		private void SetEyeMaterial(Material[] lHeadMaterials)
		{
			foreach(Material lMat in lHeadMaterials)
			{
				if (lMat.name.Contains ("Eye"))
				{
					m_EyeMaterial = lMat; 
					break;
				}
			}
		}

		/// <summary>
		/// Keyword choice by presence: pattern and trim together use the combined keyword, and a
		/// single layer uses its own keyword. For example, a non-null pattern with a null trim
		/// enables only the pattern, then sets "_PatternColor" and "_PatternTex". Nothing happens
		/// when the material is null, as on non-generic kits at runtime.
		/// </summary>
		private void TryApplyPatternTrimSelectionToKit(KitAssetSelection lKitSelection, Material lKitMaterial)
		{
			if (lKitMaterial != null)
			{
				bool lHasPattern = lKitSelection.patternLayer != null;
				bool lHasTrim = lKitSelection.trimLayer != null;

				// Since pattern and trim can be shared, it's easier to just apply the combined layering to the kit material
				// and just apply it to the various parts of the kit/shorts etc.
				if (lHasPattern && lHasTrim)
				{
					EnableBothPatternTrimLayerOnMaterial (lKitMaterial);
				}
				else if (lHasPattern)
				{
					EnablePatternLayerOnMaterial (lKitMaterial);
				}
				else if (lHasTrim)
				{
					EnableTrimLayerOnMaterial (lKitMaterial);
				}
				else
				{
					DisableAllLayersOnMaterial (lKitMaterial);
				}

                // Pattern
				if (lHasPattern)
				{
					ApplyColorChangeToMaterial (lKitMaterial, lKitSelection.patternColor, "_PatternColor");
					TryApplyTextureSelection (lKitSelection.patternLayer, lKitMaterial, "_PatternTex");
				}

                // Trim
				if (lHasTrim)
				{
					ApplyColorChangeToMaterial (lKitMaterial, lKitSelection.trimColor, "_TrimColor");
					TryApplyTextureSelection (lKitSelection.trimLayer, lKitMaterial, "_TrimTex");
				}
			}
		}

		/// <summary>
		/// Null materials are skipped, so calls for kit parts with no reference are silent no-ops.
		/// </summary>
		private void ApplyColorChangeToMaterial(Material lMaterial, Color lColor, string lShaderVarName = "_Color")
		{
			if (lMaterial != null)
			{
				lMaterial.SetColor (lShaderVarName, lColor);
			}
		}

		/// <summary>
		/// Loads by asset name with an empty bundle name, and needs m_AssetProvider to have been
		/// set by TryGetAssetProvider.
		/// </summary>
		private void TryApplyTextureSelection(AssetSelection lSelection, Material lMaterial, string lTextureShaderVarName = "_MainTex")
		{
			if (lMaterial != null)
			{
				Texture lLayerTexture = m_AssetProvider.LoadAsset<Texture>(string.Empty, lSelection.assetName);

				lMaterial.SetTexture (lTextureShaderVarName, lLayerTexture);
			}
		}

		private void TrySetBlinkerMaterial()
		{
			if(m_Blinker != null && m_EyeMaterial != null)
			{
				m_Blinker.SetMaterial (m_EyeMaterial);
			}
		}

		/// <summary>
		/// Runs the helper once until m_HasMaterialReferences is cleared. Without a helper the flag
		/// stays false, so a later call can still succeed.
		/// </summary>
		private void TryGetMaterialReferences()
		{
			// Need runtime only because the helper decouples runtime from editor logic
			// while instantiating materials as little as possible.
			if (!m_HasMaterialReferences && m_Helper != null)
			{
				m_Helper.GetMaterialReferences (this);

				m_HasMaterialReferences = true;
			}
		}

		private void TryGetAssetProvider()
		{
			if (m_AssetProvider == null && m_Helper != null)
			{
				m_AssetProvider = m_Helper.GetAssetProvider ();
			}
		}

		/// <summary>
		/// Every keyword pair is set as one on and one off, so the shader sees exactly one state
		/// per pair. The pattern-only state is PATTERN_AND_TRIM_OFF, PATTERN_TEX_ON and
		/// TRIM_TEX_OFF.
		/// </summary>
		private void EnablePatternLayerOnMaterial(Material lMaterial)
		{
			if (lMaterial != null)
			{
				lMaterial.EnableKeyword ("_PATTERN_AND_TRIM_OFF");
				lMaterial.DisableKeyword ("_PATTERN_AND_TRIM_ON");		

				lMaterial.EnableKeyword ("_PATTERN_TEX_ON");
				lMaterial.DisableKeyword ("_PATTERN_TEX_OFF");

				lMaterial.EnableKeyword ("_TRIM_TEX_OFF");
				lMaterial.DisableKeyword ("_TRIM_TEX_ON");
			}
		}

		private void EnableTrimLayerOnMaterial(Material lMaterial)
		{
			if (lMaterial != null)
			{
				lMaterial.EnableKeyword ("_PATTERN_AND_TRIM_OFF");
				lMaterial.DisableKeyword ("_PATTERN_AND_TRIM_ON");	

				lMaterial.EnableKeyword ("_PATTERN_TEX_OFF");
				lMaterial.DisableKeyword ("_PATTERN_TEX_ON");

				lMaterial.EnableKeyword ("_TRIM_TEX_ON");
				lMaterial.DisableKeyword ("_TRIM_TEX_OFF");
			}
		}

		/// <summary>
		/// The combined state turns on only the joint keyword and keeps both single-layer keywords
		/// off.
		/// </summary>
		private void EnableBothPatternTrimLayerOnMaterial(Material lMaterial)
		{
			if (lMaterial != null)
			{
				lMaterial.EnableKeyword ("_PATTERN_AND_TRIM_ON");
				lMaterial.DisableKeyword ("_PATTERN_AND_TRIM_OFF");	

				lMaterial.EnableKeyword ("_PATTERN_TEX_OFF");
				lMaterial.DisableKeyword ("_PATTERN_TEX_ON");

				lMaterial.EnableKeyword ("_TRIM_TEX_OFF");
				lMaterial.DisableKeyword ("_TRIM_TEX_ON");
			}
		}

		private void DisableAllLayersOnMaterial(Material lMaterial)
		{
			if (lMaterial != null)
			{
				lMaterial.EnableKeyword ("_PATTERN_AND_TRIM_OFF");
				lMaterial.DisableKeyword ("_PATTERN_AND_TRIM_ON");

				lMaterial.EnableKeyword ("_PATTERN_TEX_OFF");
				lMaterial.DisableKeyword ("_PATTERN_TEX_ON");

				lMaterial.EnableKeyword ("_TRIM_TEX_OFF");
				lMaterial.DisableKeyword ("_TRIM_TEX_ON");
			}
		}

		/// <summary>
		/// Sets the float on every non-null shared material of the renderer; after
		/// UpdateHeadMaterials these are the per-instance copies.
		/// </summary>
		private void SetFloatOnSkinnedMeshRenderer(SkinnedMeshRenderer lRenderer, float lValue, string lValueName)
		{
			Material[] lMaterials = lRenderer.sharedMaterials;
			foreach(Material lMat in lMaterials)
			{
				if (lMat != null)
				{
					lMat.SetFloat (lValueName, lValue);
				}
			}
		}

		/// <summary>
		/// Colour RGB goes to the skin material's "_Color", and alpha goes to "_Rim" on both the
		/// skin material and every head material.
		/// </summary>
		private void ApplySkinColourAndRimStrength(Color lColor)
		{
			TryGetMaterialReferences ();

			if (m_SkinMaterial != null)
			{
				m_SkinMaterial.SetColor ("_Color", lColor);
				m_SkinMaterial.SetFloat ("_Rim", lColor.a);
			}

			SetFloatOnSkinnedMeshRenderer(m_HeadMeshRenderer, lColor.a, "_Rim");
		}

        /// <summary>
        /// The mesh and material source depends on whether the team's default kit is premium. Both
        /// results are assigned to the kit renderer unconditionally.
        /// </summary>
        private void TryApplyBodyType(KitData lData, BriviRix.Teams.TeamData lTeamData, ref bool lRequiresMaterialChange)
        {
            Mesh lMeshToApply = null;
            Material[] lMaterialsToApply = null;

            if (IsPremiumKitMesh(lTeamData))
            {
                FindPremiumTeamKitMeshRendererMesh(lData, lTeamData, out lMeshToApply, out lMaterialsToApply);
            }
            else
            {
                FindGenericTeamKitMeshRendererMesh(lTeamData, out lMeshToApply, out lMaterialsToApply);
            }

            lRequiresMaterialChange = true;

            m_KitMeshRenderer.sharedMesh = lMeshToApply;
            m_KitMeshRenderer.sharedMaterials = lMaterialsToApply;
		}

        /// <summary>
        /// Clones the team's default Player object and takes the mesh and materials from one of its
        /// skinned renderers. Without gloves the first renderer is used. With gloves it is the
        /// first renderer whose lower-cased name contains "goalkeeper", or the last renderer if
        /// none matches.
        /// </summary>
        private void FindPremiumTeamKitMeshRendererMesh(KitData lKitData, BriviRix.Teams.TeamData lTeamData, out Mesh lKitMesh, out Material[] lKitMaterials)
        {
            // Clone the mesh hierarchy
            GameObject lClonedHierarchy = GameObject.Instantiate(lTeamData.GetDefaultKit().Player);
            SkinnedMeshRenderer[] lKitMeshRenderers = lClonedHierarchy.GetComponentsInChildren<SkinnedMeshRenderer>();

			// Test all child hierarchies for what we need for this kit (it's ol'e fashioned, but doesn't require reflection
			// and improve build time as a result - writing buckets of code to find it doesn't seem worth it for a bunch of searches).
            SkinnedMeshRenderer lMeshRenderer = null;
            foreach (SkinnedMeshRenderer lRenderer in lKitMeshRenderers)
            {
                lMeshRenderer = lRenderer.GetComponentInChildren<SkinnedMeshRenderer>();
                string lLowerName = lRenderer.name.ToLower();

                if (!lKitData.useGoalkeeperGloves ||
                    (lKitData.useGoalkeeperGloves && lLowerName.Contains("goalkeeper")))
                {
                    break;
                }
            }

            lKitMesh = lMeshRenderer.sharedMesh;
            lKitMaterials = lMeshRenderer.sharedMaterials;

            // Destroy is not allowed outside play mode, so DestroyImmediate removes the temporary
            // clone in the editor.
            if (Application.isPlaying) { GameObject.Destroy(lClonedHierarchy); } else { GameObject.DestroyImmediate(lClonedHierarchy); }
        }

        private void FindGenericTeamKitMeshRendererMesh(BriviRix.Teams.TeamData lTeamData, out Mesh lKitMesh, out Material[] lKitMaterials)
        {
            lKitMesh = null;
            lKitMaterials = null;
        }
        #endregion

        #region Editor Helper

        // Helper to make the editor WITH the runtime most optimal.
        public abstract class CharacterBuilderHelper
        {
            /// <summary>
            /// Clears the five kit material references before an override fills them, so a kit
            /// layout that doesn't match leaves them null. The eye material is not touched.
            /// </summary>
            public virtual void GetMaterialReferences(CharacterBuilder lCharacterBuilder)
            {
                lCharacterBuilder.m_TorsoMaterial = null;
                lCharacterBuilder.m_SkinMaterial = null;
                lCharacterBuilder.m_ShortsMaterial = null;
                lCharacterBuilder.m_SocksMaterial = null;
                lCharacterBuilder.m_BootsMaterial = null;
            }

            public virtual void OnDestroy(CharacterBuilder lCharacterBuilder)
            {
                // Nothing to do here as per the base class.
            }

            public virtual GameAssetBundleSystem.AssetProvider GetAssetProvider()
            {
                return null;
            }

            /// <summary>
            /// Matches case-insensitively on material names, skips null slots, and returns the
            /// first hit or null.
            /// </summary>
            protected Material FindMaterial(Material[] lMaterialArray, string lContainsString)
            {
                string lSearch = lContainsString.ToLower();
                Material lFoundMaterial = null;
                  
                foreach (Material lMaterial in lMaterialArray)
                {
                    // What is null materials on a renderer? Lets be safe the come checks are cheap
                    // and we want to be robust, especially while on bespoke implementations.
                    if (lMaterial == null)
                    {
                        continue;
                    }

                    string lName = lMaterial.name.ToLower();

                    if (lName.Contains(lSearch))
                    {
                        lFoundMaterial = lMaterial;
                        break;
                    }
                }

                return lFoundMaterial;
            }

            /// <summary>
            /// The kit layout is judged only by its count of five materials, in the order torso,
            /// skin, shorts, socks, boots.
            /// </summary>
            protected bool IsGenericTeam(CharacterBuilder lCharacterBuilder)
            {
                return lCharacterBuilder.m_KitMeshRenderer.sharedMaterials.Length == 5;
            }
        }	

        /// <summary>
        /// Editor-side helper that edits cloned materials and keeps the renderer's original
        /// material array so OnDestroy can put it back.
        /// </summary>
        public class CharacterBuilderHelperEditor : CharacterBuilderHelper
        {	 	
            private Material[] m_OldKitSharedMaterials;

            public override void GetMaterialReferences(CharacterBuilder lCharacterBuilder)
            {
                base.GetMaterialReferences (lCharacterBuilder);

				if(lCharacterBuilder.gameObject.scene.IsValid())
				{
					SkinnedMeshRenderer lKitRenderer = lCharacterBuilder.m_KitMeshRenderer;
                    // Saved before any replacement so that OnDestroy restores the original array.
                    m_OldKitSharedMaterials = lKitRenderer.sharedMaterials;

                    if (IsGenericTeam(lCharacterBuilder))
                    {
						// Slots are mapped by index: 0 torso, 1 skin, 2 shorts, 3 socks, 4 boots.
						// Each is cloned and the clones are written back, so later edits never
						// touch the shared assets.
						lCharacterBuilder.m_TorsoMaterial = new Material (m_OldKitSharedMaterials[0]);
						lCharacterBuilder.m_SkinMaterial = new Material (m_OldKitSharedMaterials[1]);
						lCharacterBuilder.m_ShortsMaterial = new Material (m_OldKitSharedMaterials[2]);
						lCharacterBuilder.m_SocksMaterial = new Material (m_OldKitSharedMaterials[3]);
						lCharacterBuilder.m_BootsMaterial = new Material (m_OldKitSharedMaterials[4]);

                        Material[] lKitMaterialsSafe = new Material[]
                        {
                            lCharacterBuilder.m_TorsoMaterial,
                            lCharacterBuilder.m_SkinMaterial,
                            lCharacterBuilder.m_ShortsMaterial,
                            lCharacterBuilder.m_SocksMaterial,
                            lCharacterBuilder.m_BootsMaterial
                        };

						lKitRenderer.sharedMaterials = lKitMaterialsSafe;
					}
					else
					{
						// On other layouts only the skin material is cloned; the other material
						// fields stay null.
						Material lOldSkinMaterial = FindMaterial (m_OldKitSharedMaterials, "skin");
						lCharacterBuilder.m_SkinMaterial = new Material (lOldSkinMaterial);

						Material[] lNewMaterials = new Material[m_OldKitSharedMaterials.Length];

						System.Array.Copy (m_OldKitSharedMaterials, lNewMaterials, m_OldKitSharedMaterials.Length);
						for(int i = 0; i < m_OldKitSharedMaterials.Length; ++i)
						{
							if (lNewMaterials[i] == null)
							{
								continue;
							}

							// The slot to replace is chosen with a case-sensitive "Skin" match,
							// while the clone came from the case-insensitive search above. Only
							// the first such slot is swapped.
							if (lNewMaterials [i].name.Contains ("Skin"))
							{
								lNewMaterials [i] = lCharacterBuilder.m_SkinMaterial;
								break;
							}
						}

						lKitRenderer.sharedMaterials = lNewMaterials;
					}
				}
            }

			/// <summary>
			/// Restores the array captured by the last GetMaterialReferences; nothing happens if
			/// that never ran.
			/// </summary>
			public override void OnDestroy (CharacterBuilder lCharacterBuilder)
			{
				base.OnDestroy (lCharacterBuilder);

                // Restore original shared materials. This stops the development team from accidentally overwriting prefabs at runtime.
                if (m_OldKitSharedMaterials != null)
				{
                    lCharacterBuilder.m_KitMeshRenderer.sharedMaterials = m_OldKitSharedMaterials;
				}
			}

			public override GameAssetBundleSystem.AssetProvider GetAssetProvider ()
			{
				return GameAssetBundleSystem.EditorInstance.GetAssetProvider ();
			}
        }
        #endregion

        #region Runtime Helper

        /// <summary>
        /// Play-mode helper that relies on Unity's per-renderer material instancing instead of
        /// manual clones.
        /// </summary>
        public class CharacterBuilderHelperRuntime : CharacterBuilderHelper
        {
            public override void GetMaterialReferences(CharacterBuilder lCharacterBuilder)
            {
                base.GetMaterialReferences (lCharacterBuilder);

				if(lCharacterBuilder.gameObject.scene.IsValid())
				{
						// Use .material to instantiate the material. This stops the development team from accidentally overwriting prefabs 
						// at runtime.
						if (IsGenericTeam (lCharacterBuilder))
						{
                            // Reading renderer.materials makes Unity create and assign
                            // per-renderer instances, so these references can be edited without
                            // changing the shared assets.
                            Material[] lKitRendererMaterials = lCharacterBuilder.m_KitMeshRenderer.materials;
            
                            lCharacterBuilder.m_TorsoMaterial = lKitRendererMaterials[0];
                            lCharacterBuilder.m_SkinMaterial = lKitRendererMaterials[1];
                            lCharacterBuilder.m_ShortsMaterial = lKitRendererMaterials[2];
                            lCharacterBuilder.m_SocksMaterial = lKitRendererMaterials[3];
                            lCharacterBuilder.m_BootsMaterial = lKitRendererMaterials[4];
						}
						else
						{
                            // On non-generic layouts only the skin material is tracked, so kit
                            // tints and layers are skipped by the null checks.
                            Material lOldSkinMaterial = FindMaterial(lCharacterBuilder.m_KitMeshRenderer.materials, "skin");
                            lCharacterBuilder.m_SkinMaterial = lOldSkinMaterial;
						}
				}
            }

			public override GameAssetBundleSystem.AssetProvider GetAssetProvider ()
			{
				return GameAssetBundleSystem.Instance.GetAssetProvider ();
			}
        }

        #endregion
    }
