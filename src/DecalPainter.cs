/*
 * Places pooled decals at the given positions and directions under this object, tracking them in
 * the order they were painted. Once the tracked count reaches the limit, the oldest decal is faded
 * out over a set time and returned to the pool. Reset cancels running fades, returns all pooled
 * objects and forgets the tracked decals.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DecalPainter : SingletonMonoBehaviour<DecalPainter>
{
    [SerializeField]
    private int m_MaxSimultaneous;
    [SerializeField]
    private float m_FadeDuration;

    private Queue<GameObject> m_ActiveDecals;
    private GameObjectPool m_Pool;
    private int m_NewDecalReplacement;

    private void Start()
    {
        m_Pool = PoolManager.Instance.GetPool("MudScuff");
        m_ActiveDecals = new Queue<GameObject>();
    }

    public void Reset()
    {
        StopAllCoroutines();

        if (m_Pool != null)
        {
            m_Pool.ReturnAll();
        }

        if (m_ActiveDecals != null)
        {
            m_ActiveDecals.Clear();
        }
    }

    public void Paint(Vector3 lPosition, Vector3 lDirection, float lScaleBonus = 1.0f)
    {
        GameObject lInstance = m_Pool.GetObject();
        
        if (lInstance != null)
        {
            lInstance.transform.parent = transform;
            lInstance.transform.position = lPosition;
            lInstance.transform.rotation = Quaternion.LookRotation(lDirection, Vector3.up);
            lInstance.transform.rotation = lInstance.transform.rotation * Quaternion.AngleAxis(90, Vector3.up);
            lInstance.SetActive(true);
            
            m_ActiveDecals.Enqueue(lInstance);
            // The check runs after enqueuing, so with a limit of 5 the fifth paint removes the
            // oldest, leaving four tracked and one fading. A limit of 1 fades each decal as soon
            // as it is painted.
            if (m_ActiveDecals.Count == m_MaxSimultaneous)
            {
                GameObject lFadeOutDecal = m_ActiveDecals.Dequeue();
                StartCoroutine(Fade(lFadeOutDecal));
            }
        }
    }

    private IEnumerator Fade(GameObject lDecal)
    {
        MeshRenderer lRenderer = lDecal.GetComponentInChildren<MeshRenderer>();
        Color lColour = lRenderer.material.color;
        lColour.a = 1.0f;
        lRenderer.sharedMaterial.color = lColour;
        float lElapsed = 0.0f;
        
        while (lElapsed < m_FadeDuration)
        {
            lElapsed += Time.deltaTime;
            // Alpha falls linearly: with a 0.5 second fade, 0.25 seconds in gives an alpha of 0.5.
            lColour.a = 1.0f - lElapsed / m_FadeDuration;
            lRenderer.material.color = lColour;
            yield return null;
        }
        
        // kind of a hack to reset this so the editor doesn't show the last color value used
        lColour.a = 1.0f;
        // Alpha goes back to 1 before the decal returns to the pool, so its material is opaque for
        // its next use.
        lRenderer.sharedMaterial.color = lColour;

        m_Pool.ReturnToPool(lDecal);
    }
}
