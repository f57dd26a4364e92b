/*
 * Picks a random duration between m_DurationRange x and y before each play of the rotation tween.
 */
using System;
using UnityEngine;

public class UIShaker : TweenRotation {

    [SerializeField]
    private Vector2 m_DurationRange;

    public override void Play (bool forward){
        duration = UnityEngine.Random.Range(m_DurationRange.x, m_DurationRange.y);
        base.Play(forward);
    }
}
