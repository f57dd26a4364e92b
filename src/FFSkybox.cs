/*
 * Draws a quad, shared by all instances, just inside the far clip plane of this object's camera,
 * scaled to fill the view, with a hidden sky material.
 */
using UnityEngine;

public class FFSkybox : MonoBehaviour
{
	private Camera m_Camera;
	private static Mesh s_Mesh = null;
	private static Material s_Material = null;

	void Awake()
	{
		m_Camera = GetComponent<Camera>();

		if(s_Mesh == null)
		{
			s_Mesh = new Mesh();
			s_Mesh.vertices = new Vector3[]
			{
				new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f),
				new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f)
			};
			s_Mesh.triangles = new int[]{0, 1, 2, 2, 1, 3};
			s_Mesh.UploadMeshData(true);
		}

		if(s_Material == null)
		{
			s_Material = new Material(Shader.Find("Hidden/FFRendering/Sky"));
		}
	}
	
	void OnPreCull()
	{
		if(m_Camera == null)
			return;

		// Frustum height at the far plane: far 1000 and fov 60 give 2*1000*tan(30°) ≈ 1154.7, and
		// the width is that times the aspect.
		float wHeight = 2.0f * m_Camera.farClipPlane * Mathf.Tan(m_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float wWidth = wHeight * m_Camera.aspect;

		// Placed one unit in front of the far plane so it is not clipped, and submitted only to
		// this camera on this object's layer.
		Graphics.DrawMesh(s_Mesh, Matrix4x4.TRS(transform.position + transform.forward * (m_Camera.farClipPlane-1),
			transform.rotation, new Vector3(wWidth, wHeight, 1)), s_Material, gameObject.layer, m_Camera);
	}
}
