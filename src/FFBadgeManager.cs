/*
 * Keeps a tree of named notification badges whose counts roll up from children to parents and
 * switch a badge graphic on or off under UI objects. On Awake the manager finds the handlers under
 * the UI root, creates one FFBadge record per new name, then links each record to its parent by
 * ParentID. Handlers can also declare foster children, which are records with no handler under
 * that parent. Setting a count refreshes that badge's handler and then every ancestor's, and each
 * handler shows a total of its own count plus all its descendants' counts.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FFBadge
{
    public string m_ID;
    public string m_ParentID;
    public FFBadgeHandlerBase m_Handler;

    public int m_Count;
    
    // runtime runtime.
    public FFBadge m_ParentBadge;
    /// <summary>
    /// Filled by ProcessSiblings with the badges that name this one as parent; GetBadgeCount sums
    /// over it.
    /// </summary>
    public List<FFBadge> m_Siblings;

	public void SetCounter( int lCount)
    {
        m_Count = lCount;
        // Refresh climbs the chain: handler first, then parent, so every ancestor redraws with the
        // new total.
        Refresh();
    }

    public void Refresh()
    {
        if(m_Handler!=null)
        {
            m_Handler.Refresh();
        }
        if(m_ParentBadge!=null)
        {
            m_ParentBadge.Refresh();
        }
    }
}



public abstract class FFBadgeHandlerBase : MonoBehaviour
{
    [SerializeField]
    protected string m_BadgeName = "";
    public string BadgeName
    {
        get{ return m_BadgeName;}
        set {
            m_BadgeName = value;
            // This only rebinds a record that already exists under the new name and creates none,
            // so an unknown name reads a count of 0.
            FFBadgeManager.Instance.UpdateChild(m_BadgeName,this);
            Refresh();
        }
    }

    [SerializeField]
    protected string m_ParentName = "";
    public string ParentName
    {
        get {return m_ParentName;}
    }

	[SerializeField]
	protected string[] m_FosterChildren;

    protected GameObject m_BadgeGameObject;

    public virtual void Register()
    {
        // The manager calls this only for the first handler seen with a given name.
        if(m_FosterChildren!=null && m_FosterChildren.Length>0)
        {
            FFBadgeManager.Instance.RegisterFosterChildren(m_BadgeName, m_FosterChildren);
        }
    }
    public virtual void OnEnable()
    {
        if(m_BadgeGameObject == null)
        {
            // The graphic lives only while the handler is enabled, because OnDisable destroys it;
            // each re-enable creates a fresh copy.
            m_BadgeGameObject = GameObject.Instantiate(FFBadgeManager.Instance.BadgeGraphicPrefab);
            Generic.ObjectAttach(m_BadgeGameObject.transform, transform);
        }
        Refresh();
    }

    public virtual void OnDisable()
    {
        Object.Destroy(m_BadgeGameObject);
        m_BadgeGameObject = null;
    }
    public virtual void Refresh()
    {
        if(m_BadgeGameObject !=null)
        {
            var lCount = 0;
            // An empty name skips the lookup, so the count stays 0 and the graphic is hidden.
            if(!string.IsNullOrEmpty(m_BadgeName))
            {
                lCount =FFBadgeManager.Instance.GetBadgeCount(m_BadgeName);
            }
            UpdateCounterText(lCount);
        }
    }

    public virtual void UpdateCounterText(int lCount)
    {
        // Only zero versus nonzero matters here, so a count of -1 still shows the graphic; being
        // virtual, overrides can render the number instead.
        if(lCount == 0)
        {
            m_BadgeGameObject.SetActive(false);
            return ;
        }
        m_BadgeGameObject.SetActive(true);
    }
}


[System.Serializable]
public class FFBadgeManager : SingletonMonoBehaviour<FFBadgeManager> 
{
    private Dictionary<string, FFBadge> m_BadgeList = new Dictionary<string, FFBadge>();

    public GameObject BadgeGraphicPrefab
    {
            get{return m_BadgeGraphicPrefab;}
    }

    public Dictionary<string, FFBadge> BadgeList
    {
            // Outside the editor this returns null, not the dictionary.
            get{ if(Application.isEditor) return m_BadgeList;
                return null;
             }
    }

    [SerializeField]
    private Transform m_RootUITransform;
    [SerializeField]
    private GameObject m_BadgeGraphicPrefab;

    public override void Awake()
    {
        base.Awake();
        if(m_RootUITransform == null)
        {
            Debug.LogError("FFBadgeManager : No UI Root!");   
        }
        if(m_BadgeGraphicPrefab == null)
        {
            Debug.LogError("FFBadgeManager : No Badge prefab!");   
        }
        BadegeScan();

    }

    private bool m_InitalScan = false;
    private void BadegeScan()
    {
        // Passing true also collects handlers on inactive objects, so hidden panels still
        // register.
        var lBadges = m_RootUITransform.GetComponentsInChildren<FFBadgeHandlerBase>(true);
        for(int i =0; i<lBadges.Length; ++i)
        {
            Register(lBadges[i]);
        }
        // Linking runs only after every record exists, so a parent found later in the hierarchy is
        // still resolved.
        ProcessSiblings();
        m_InitalScan = true;
    }

    private void Register(FFBadgeHandlerBase lBase)
    {
        // With duplicate names the first handler wins; later ones get no record and their Register
        // is never called.
        if(!m_BadgeList.ContainsKey(lBase.BadgeName))
        {
            lBase.Register();

            var lBadge = new FFBadge();
            lBadge.m_ID = lBase.BadgeName;
            lBadge.m_Handler  = lBase;
            lBadge.m_ParentID = lBase.ParentName;
			m_BadgeList.Add(lBase.BadgeName, lBadge);
        }
    }

    // Register Foster Children
    public void RegisterFosterChildren(string lParent, string[] lFosterChildren)
    {
        if(!string.IsNullOrEmpty(lParent) && lFosterChildren!=null && lFosterChildren.Length >0)
        {
            for(int i=0; i<lFosterChildren.Length;++i)
            {
                RegisterFosterChild(lParent,lFosterChildren[i]);
            }
            // Before the initial scan, linking is left to the ProcessSiblings call in BadegeScan.
            if(m_InitalScan == true)
            {
                ProcessSiblings();
            }
        }
    }

    public void RegisterFosterChild(string lParent, string lFosterChild)
    {
        // A name that is already registered is left untouched and keeps its earlier parent.
        if(!string.IsNullOrEmpty(lParent) && !string.IsNullOrEmpty(lFosterChild) && !m_BadgeList.ContainsKey(lFosterChild))
        {
            var lBadge = new FFBadge();
            lBadge.m_ID = lFosterChild;
            lBadge.m_ParentID  = lParent;
			m_BadgeList.Add(lFosterChild, lBadge);
        }
    }

    public void UpdateChild(string lBadgeID, FFBadgeHandlerBase lBase)
    {
        FFBadge lBadge = null;
        if(m_BadgeList.TryGetValue(lBadgeID, out lBadge) && lBadge!=null)
        {
            lBadge.m_Handler = lBase;
        }
    }

    // Make a Badge a child of another badge.
    private void ProcessSiblings()
    {
        FFBadge lBadge;
        FFBadge lParentBadge = null;
        foreach(var lKVP in m_BadgeList)
        {
            lBadge = lKVP.Value;
            // A parent ID that is not in the dictionary leaves the badge as a root. Links are only
            // ever added, so the Contains check keeps repeated runs from adding duplicates.
            if(!string.IsNullOrEmpty(lBadge.m_ParentID) && m_BadgeList.TryGetValue(lBadge.m_ParentID, out lParentBadge) && lParentBadge!=null)
            {
                lBadge.m_ParentBadge = lParentBadge;
                if(lBadge.m_ParentBadge.m_Siblings==null)
                {
                    lBadge.m_ParentBadge.m_Siblings = new List<FFBadge>();
                }
                if(!lBadge.m_ParentBadge.m_Siblings.Contains(lBadge))
                {
                    lBadge.m_ParentBadge.m_Siblings.Add(lBadge);
                }
            }
        }
    }

    public void UpdateTree()
    {
        // This relinks badges added after the scan, such as foster children; before the scan it
        // does nothing.
        if(m_InitalScan == true)
        {
            ProcessSiblings();
        }
    }

    public void SetBadge(string lBadgeID, bool lCount )
    {
        FFBadge lBadge = null;
        if(m_BadgeList.TryGetValue(lBadgeID, out lBadge) && lBadge!=null)
        {
            // true maps to a count of 1 and false to 0.
            lBadge.SetCounter(lCount?1:0);
        }
    }
    public void SetBadge(string lBadgeID, int lCount )
    {
        FFBadge lBadge = null;
        if(m_BadgeList.TryGetValue(lBadgeID, out lBadge) && lBadge!=null)
        {
            lBadge.SetCounter(lCount);
        }
    }

    public int GetBadgeCount(string lBadgeID)
    {
        FFBadge lBadge= null;
        if(m_BadgeList.TryGetValue(lBadgeID, out lBadge) && lBadge != null )
        {
            // The total is computed recursively: if A has count 1 with children B (2) and C (0),
            // and C has a child D (3), A returns 1+2+(0+3)=6.
            var lTotal = lBadge.m_Count;
            if(lBadge.m_Siblings != null && lBadge.m_Siblings.Count >0)
            {
                for(int i = 0; i< lBadge.m_Siblings.Count; ++i)
                {
                    lTotal += GetBadgeCount(lBadge.m_Siblings[i].m_ID);
                }
            }
            return lTotal;
        }
        return 0;
    }
}
