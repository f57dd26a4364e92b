/*
 * Keeps an ordered list of kit layers, each with a mask texture, a base colour and a shade colour,
 * plus a base texture, in a ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "KitDefinition.asset", menuName = "Fenmevo/Kit Definition")]
public class KitDefinition : ScriptableObject
{
    /// <summary>
    /// Enum values double as list indices (SKIN 0, BASE 1, PATTERN 2, TRIM 3), so the layers list
    /// must be kept in that order.
    /// </summary>
    public enum KitLayerEnum
    {
        SKIN,
        BASE,
        PATTERN,
        TRIM
    }

    [Serializable]
    public class LayerDef
    {
        public Texture2D mask;
        public Color baseColour;
        public Color shadeColour;
    }

    public int LayerCount {
        get { return m_Layers.Count; }
    }

    public LayerDef this[int lIndex]
    {
        get { return m_Layers[lIndex]; }
    }

    public Texture BaseTexture
    {
        get { return m_BaseTexture; }
        set { m_BaseTexture = value; }
    }

    /// <summary>
    /// Casts the enum to an index; for example, TRIM reads m_Layers[3] and throws if fewer than
    /// four layers exist.
    /// </summary>
    public LayerDef GetLayer(KitLayerEnum lLayer)
    {
        return m_Layers[(int)lLayer];
    }

    /// <summary>
    /// An index of -1 appends the layer; any other index inserts it and shifts later layers up,
    /// which changes what GetLayer returns for them.
    /// </summary>
    public void AddLayer(Texture2D lMask, Color lBaseColour, Color lShadeColour, int lIndex = -1)
    {
        LayerDef lNewLayer = new LayerDef()
        {
            mask = lMask,
            baseColour = lBaseColour,
            shadeColour = lShadeColour
        };

        if (lIndex == -1)
            m_Layers.Add(lNewLayer);
        else
            m_Layers.Insert(lIndex, lNewLayer);
    }

    /// <summary>
    /// Out-of-range indices are ignored rather than throwing.
    /// </summary>
    public void RemoveLayer(int lIndex)
    {
        if(lIndex >= 0 && lIndex < m_Layers.Count)
            m_Layers.RemoveAt(lIndex);
    }

    [SerializeField]
    Texture m_BaseTexture;

    [SerializeField]
    List<LayerDef> m_Layers;
}
