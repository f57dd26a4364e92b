/*
 * Tweens the colour of a UISprite, or failing that a UITexture, on the same object by sampling a
 * Gradient at the tween factor. The start and end setters overwrite the colour of the earliest or
 * latest gradient key with the widget's current colour.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FFTweenColour : UITweener
{
    [SerializeField]
    private Gradient m_Gradient = new Gradient();
    public Gradient Gradient { get { return m_Gradient; } }

    private UISprite m_Sprite;
    private UITexture m_Texture;

    private void Awake()
    {
        m_Sprite = GetComponent<UISprite>();
        m_Texture = GetComponent<UITexture>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // The sprite takes priority; when both components exist, the texture is never coloured.
        if (m_Sprite != null)
        {
            m_Sprite.color = m_Gradient.Evaluate(factor);
        }
        else if (m_Texture != null)
        {
            m_Texture.color = m_Gradient.Evaluate(factor);
        }

    }

    public override void SetStartToCurrentValue()
    {
        // Black is used when neither component is present.
        Color start = Color.black;

        if (m_Sprite != null)
        {
            start = m_Sprite.color;
        }
        else if (m_Texture != null)
        {
            start = m_Texture.color;
        }

        if (m_Gradient.colorKeys.Length > 0)
        {
            // Sorting by time puts the first key at index 0; the edited array is written back with
            // SetKeys, keeping the existing alpha keys.
            var keys = m_Gradient.colorKeys.OrderBy(k => k.time).ToArray();
            keys[0].color = start;
            m_Gradient.SetKeys(keys, m_Gradient.alphaKeys);
        }
    }

    public override void SetEndToCurrentValue()
    {
        Color end = Color.black;

        if (m_Sprite != null)
        {
            end = m_Sprite.color;
        }
        else if (m_Texture != null)
        {
            end = m_Texture.color;
        }

        if (m_Gradient.colorKeys.Length > 0)
        {
            var keys = m_Gradient.colorKeys.OrderByDescending(k => k.time).ToArray();
            keys[0].color = end;
            m_Gradient.SetKeys(keys, m_Gradient.alphaKeys);
        }
    } 
}
