/*
 * A designer-made asset naming an FTUX sequence and a step within it. Its properties and methods
 * each forward this asset to the FTUXManager singleton, so every query reflects the manager's
 * state at the moment of the read.
 */
using UnityEngine;
using System.Collections;

//NOTE: this should technicaly be a class (it's just data)
//however the AI editor is a bit screngey, so ScriptableObject allows
//designer's to just drag n drop a file and have access to the autocomplets
[CreateAssetMenu(fileName = "FTUXRequest.asset", menuName = "Fenmevo/FTUX Requests")]
public class FTUXRequest : ScriptableObject
{
  [SerializeField]
  private string m_FTUXSequenceName;

  [SerializeField]
  private string m_FTUXStepName;

  public string FTUXSequenceName
  {
    get
    {
      return m_FTUXSequenceName;
    }
  }

  public string FTUXStepName
  {
    get
    {
      return m_FTUXStepName;
    }
  }

  public bool IsAvailable
  {
    get
    {
      // Only the sequence name is checked, so a request with a sequence but no step name still
      // counts as available.
      return !string.IsNullOrEmpty(m_FTUXSequenceName);
    }
  }

  public bool IsRequestActive
  {
    get
    {
      // Each read goes through the singleton, so an FTUXManager instance must exist when these
      // properties are queried.
      return SingletonMonoBehaviour<FTUXManager>.Instance.IsFTUXRequestActive(this);
    }
  }

  public bool IsRequestComplete
  {
    get
    {
      return SingletonMonoBehaviour<FTUXManager>.Instance.IsFTUXRequestComplete(this);
    }
  }

  public bool IsSequenceActive
  {
    get
    {
      return SingletonMonoBehaviour<FTUXManager>.Instance.IsFTUXRequestSequenceActive(this);
    }
  }

  public bool IsSequenceComplete
  {
    get
    {
      return SingletonMonoBehaviour<FTUXManager>.Instance.IsFTUXRequestSequenceComplete(this);
    }
  }

  public void CompleteRequest()
  {
    SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXRequest(this);
  }

  public void StartSequence()
  {
    SingletonMonoBehaviour<FTUXManager>.Instance.StartFTUXRequestSequece(this);
  }

  private IList DEBUG_GetFTUXSequenceList()
  {
    return SingletonMonoBehaviour<FTUXManager>.Instance.DEBUG_GetFTUXSequenceList();
  }

  private IList DEBUG_GetFTUXStepList()
  {
    // With no sequence chosen, an empty list is returned instead of asking the manager for the
    // steps of an empty name.
    if (!string.IsNullOrEmpty(m_FTUXSequenceName))
    {
      return SingletonMonoBehaviour<FTUXManager>.Instance.DEBUG_GetFTUXStepList(m_FTUXSequenceName);
    }

    return new System.Collections.Generic.List<string>();
  }
}
