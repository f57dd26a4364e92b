/*
 * Shows a team player model inside the UI. Any previous model is destroyed, then the avatar for
 * the card is loaded from the currently loaded team bundle with the player's current kit. The
 * model is parented under the mesh transform and it and its active children are moved to the UI
 * animation layer. The ball can optionally be attached under the bone named BoneDefinition. The
 * avatar's Animator gets the supplied controller and is returned, or null when there is no card or
 * no player bundle arguments.
 */
using UnityEngine;
using BriviRix.Markers;
using BriviRix.Teams;

public class UI3DCharacter : MonoBehaviour
{
    [Header("- Ball -")]
    [SerializeField] Transform m_BallTransform;
    [SerializeField] GameObject m_BallTrail;
    [SerializeField] Transform m_CharacterMeshTransform;

    Animator m_CharacterMeshAnimator;
    GameObject m_CharacterMeshObject;

    public Animator CreateCharacterMeshObject(RuntimeAnimatorController lRuntimeAnimatorController, Card lCard, bool lAddBall = false)
    {
        DestroyCharacterMeshObject();
        // Destroy clears the animator only when a model existed, so this makes sure a failed load
        // returns null.
        m_CharacterMeshAnimator = null;

        if (lCard != null && SingletonMonoBehaviour<TeamAssetBundles>.Instance.PlayerArgs != null)
        {
            AssetBundle lLoadedTeamBundle = SingletonMonoBehaviour<TeamAssetBundles>.Instance.PlayerArgs.loadedBundle.m_AssetBundle;
            TeamData lTeamData = lLoadedTeamBundle.LoadAsset<TeamData>("Team");
            string lCustomKit = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentTeamKit;
            Marker_PlayerAvatar lPlayerAvatarMarker = lTeamData.LoadPlayer(lCard.ID, lCustomKit, SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.EVENTLEVEL).CurrentAmount, null);

            // The marker's parent is taken as the model root, so destroying it later removes the
            // whole loaded model.
            m_CharacterMeshObject = lPlayerAvatarMarker.transform.parent.gameObject;
            Generic.ObjectAttach(m_CharacterMeshObject.transform, m_CharacterMeshTransform);
            m_CharacterMeshObject.layer = LayerMask.NameToLayer("UIAnimationLayer");
            // Without includeInactive, inactive children keep their original layer; the root
            // itself is included in the results.
            Transform[] lBoneObjects = m_CharacterMeshObject.GetComponentsInChildren<Transform>();
            foreach (Transform lBone in lBoneObjects)
            {
                lBone.gameObject.layer = LayerMask.NameToLayer("UIAnimationLayer");
                // Each match re-attaches the ball to that bone's parent, so with several matches
                // the ball ends on the last one found.
                if (lAddBall && lBone.name == "BoneDefinition")
                {
                    Generic.ObjectAttach(m_BallTransform, lBone.parent);
                    m_BallTransform.gameObject.SetActive(true);
                }
            }

            m_CharacterMeshAnimator = lPlayerAvatarMarker.AnimationController.GetComponent<Animator>();
            m_CharacterMeshAnimator.runtimeAnimatorController = lRuntimeAnimatorController;
            gameObject.SetActive(true);
        }

        return m_CharacterMeshAnimator;
    }

    public void DestroyCharacterMeshObject()
    {
        if (m_CharacterMeshObject != null)
        {
            gameObject.SetActive(false);
            if (m_BallTransform != null)
            {
                // The ball is moved back under the mesh transform before the model is destroyed,
                // so it is not destroyed along with it.
                Generic.ObjectAttach(m_BallTransform, m_CharacterMeshTransform);
                m_BallTransform.gameObject.SetActive(false);
            }
            Destroy(m_CharacterMeshObject);
            m_CharacterMeshAnimator = null;
        }
    }
}
