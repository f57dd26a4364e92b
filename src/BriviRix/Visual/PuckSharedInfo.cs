/*
 * ScriptableObject asset holding collision threshold data plus a runtime, non-serialized reference
 * to the active puck, set by SetActivePuck and shared by every user of this asset.
 */
using UnityEngine;

namespace BriviRix.Visual
{
  [CreateAssetMenu(fileName = "PuckInfo_", menuName = "Pucks/Puck Info")]
  public class PuckSharedInfo : ScriptableObject
  {
    [SerializeField]
    private CollisionThresholdData m_CollisionThresholdData;

    private Puck m_ActivePuck;

    public CollisionThresholdData CollisionThresholdData
    {
      get
      {
        return m_CollisionThresholdData;
      }
    }

    public Puck ActivePuck
    {
      get { return m_ActivePuck; }
    }

    public void SetActivePuck(Puck lActivePuck)
    {
      m_ActivePuck = lActivePuck;
    }

  }
}
