/*
 * Publishes this object's normalised forward vector as the global shader vector _CameraForwards
 * before its camera renders.
 */
using BrivaRo.Utils;
using UnityEngine;


public class SSD : MonoBehaviour
{
		

    void OnPreRender()
    {
        Shader.SetGlobalVector("_CameraForwards", transform.forward.normalized);
    }
}
