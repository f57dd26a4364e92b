/*
 * Restyles this object for a challenge event: given a customisation and a non-empty event ID, it
 * moves the sprite to the event's atlas and sets the label to the localised event name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChallengeEventsUI : MonoBehaviour, IEventSystemHandler
{
    private UISprite m_Sprite;
    private UILabel m_Label;

    public void OnChallengeEventsUpdateUI(EventCustomisation lEventCustomisation, string lEventID)
    {
        if(lEventCustomisation != null && !string.IsNullOrEmpty(lEventID))
        {
            if(m_Sprite == null)
            {
                m_Sprite = GetComponent<UISprite>();
            }
            if (m_Sprite != null)
            {
                // The sprite name is saved before the atlas changes and written back afterwards,
                // so the sprite with the same name is used from the new atlas.
                string lSpriteName = m_Sprite.spriteName;
                m_Sprite.atlas = lEventCustomisation.Atlas;
                m_Sprite.spriteName = lSpriteName;
            }
            if(m_Label == null)
            {
                m_Label = GetComponent<UILabel>();
            }
            if(m_Label != null)
            {
                m_Label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("EventName_" + lEventID);
            }
        }        
    }
}
