using UnityEngine;

//The idea is to simulate an object being closer / further away depending on it's height.
//This was orginally designed for the puck effect, which scales depending on it's height,
//but it could be attached to any object to create a similar effect.

public sealed class HeightToObjectScale : MonoBehaviour
{
    //The height to check
    [SerializeField, Tooltip("Minimum Height")]
    private float m_MinHeight;

    [SerializeField, Tooltip("Maximum Height")]
    private float m_MaxHeight;

    //The direction to apply the height checks
    [SerializeField, Tooltip("Determines if height checks are done in local (self), or World space.")]
    private Space m_HeightSpace;

    //The minimum amount of scale to multiple the Vector3.one by. This is pretty bad design. But keeping fx
    //same znd easier to work on.
    //  so min scale is normally around 0.3f              
    //  This represents the minimum height ball. When the ball is closer to the ground its size is
    //  going to be that much smaller.
    [SerializeField, Tooltip("Minimum Scale (in local space)")]
    private float m_MinScale;

    //The maximum amount of scale to multiple the Vector3.one by. This is pretty bad design. But keeping fx
    //same znd easier to work on.
    //  so max scale is normally around 1.2f        
    //  This represents the maximum height ball. When the ball is very high from the ground
    //  its size is going to be that much larger than it's min.
    [SerializeField, Tooltip("Maximum Scale (in local space)")]
    private float m_MaxScale;

    //This can allow us to use a particular transform to reference when we need to change the scale.
    //Typically used when we have parents in our heirarchy that don't have the 'correct scale' we want
    //to use, but are for some reason required to be a parent.
    [SerializeField, Tooltip("Transform to use as a reference when this object needs to change it's scale (can be null)")]
    private Transform m_TransformReference;

    private void Start()
    {
    }

    /// <summary>
    /// This runs in LateUpdate, so the scale follows the position it has after this frame's
    /// movement.
    /// </summary>
    private void LateUpdate()
    {
        //Update based on change in height.
        float myHeight = 0;

        //Because we have the transform reference, the object we want to use as a reference for our height is not
        //the same object to change our scale.
        if (m_TransformReference != null)
        {
            if (m_HeightSpace == Space.World)
            {
                //IMPORTANT - you should only test for change in height - use denormalized floats
                myHeight = m_TransformReference.position.y;
            }
            else
            {
                //IMPORTANT - you should only test for change in height - use denormalized floats
                myHeight = m_TransformReference.localPosition.y;
            }
        }
        else
        {
            if (m_HeightSpace == Space.World)
            {
                //IMPORTANT - you should only test for change in height - use denormalized floats
                myHeight = transform.position.y;
            }
            else
            {
                //IMPORTANT - you should only test for change in height - use denormalized floats
                myHeight = transform.localPosition.y;
            }
        }

        // The height is clamped first, so heights outside the range take the min or max scale and
        // never scale beyond it.
        float clampedHeight = Mathf.Clamp(myHeight, m_MinHeight, m_MaxHeight);


        //Now calculate the normalized equivalent, used for determining the new scale value based off
        //of the minimum and maximum ball scale to be between.

        //NOTE:
        //  through experimentation, to find the normaliuzed equivalent
        //  need to use inverse lerp, to find the normalized representation
        //  against both the min --> max boundaries (rather than the delta of min --> max).
        //  When I was using the range/ maxballHeight, then it never hit zero, as minball-height
        //  would be around 0.5, so you'd be attempting (0.5 / 6) to get the normalized equivalent.

        //  Attempting to reproduce the following error it you attempt normalizing with min and max ball height
        //  Attempting to calculate the normalized equivalent. maxbaleHeight => 6. Clamped value => 0.542393.
        //  Because minBallheight => 0.5, it means that the normalized equivalent = (0.5 - 0) / 6 => 0.8 which
        //  is closer to 1 than 0, which is a big no-no for lerping min and max ball scales.
        float normalized = Mathf.InverseLerp(m_MinHeight, m_MaxHeight, clampedHeight);

        //Now use that normalized value to lerp between the min and max scales.
        float finalBallScale = (Mathf.Lerp(m_MinScale, m_MaxScale, normalized));

        //Now apply the change in scale.
        transform.localScale = new Vector3(finalBallScale, finalBallScale, finalBallScale);
    }

    /// <summary>
    /// Called by name through messages; scaling stops while this is disabled, and the last applied
    /// scale is kept.
    /// </summary>
    void DisableOnReplayStart()
    {
        enabled = false;
    }

    void EnableOnReplayEnd()
    {
        enabled = true;
    }
}
