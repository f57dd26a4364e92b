using UnityEngine;

namespace BriviRix
{
	/// <summary>
	/// Asset is created from the BriviRix/View Data create menu.
	/// </summary>
	[CreateAssetMenu(fileName = "ViewData" , menuName = "BriviRix/View Data")]
    public class ViewData : ScriptableObject
	{
		public GameObject 					Stadium;
		public StandardShaderController 	ShaderController;
		public Texture2D 					TeamATexture;
		public Texture2D 					TeamBTexture;
		public Material 					LocalCrowdMaterial;
		public Material						OpponentCrowdMaterial;
	}
}
