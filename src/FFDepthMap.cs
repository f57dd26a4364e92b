/*
 * Empty marker component; putting it on a game camera turns on DepthController's depth pass for
 * that camera.
 */
using BrivaRo.Utils;
using UnityEngine;

public class FFDepthMap : MonoBehaviour
{
    
}
