/*
 * Serializable pairing of an event name with a UI atlas, set through private serialized fields and
 * exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class EventCustomisation
{
    #region public api

    public UIAtlas Atlas
    {
        get
        {
            return m_Atlas;
        }
    }

    public string EventName
    {
        get
        {
            return m_EventName;
        }
    }

    #endregion

    [SerializeField]
    private string m_EventName;
    [SerializeField]
    private UIAtlas m_Atlas;


}
