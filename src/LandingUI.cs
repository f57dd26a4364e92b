/*
 * Landing screen. Half a second after Start, it authenticates the device through a
 * GameSparksManager found in the scene. It loads the ProtoMenu scene on success, and otherwise
 * shows the response errors in the loading text.
 */
using GameSparks.Api.Responses;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class LandingUI : MonoBehaviour
{
	#region members
	public Text m_LoadingText = null;
	#endregion

	void Start()
	{
		Invoke( "PerformAuthentication", 0.5f );
	}

	public void PerformAuthentication()
	{
		// A GameSparksManager must exist in the loaded scene. Otherwise the next call fails.
		GameSparksManager gsManager = Object.FindObjectOfType<GameSparksManager>();
		gsManager.AuthenticateWithDevice( ( lSuccess, lResponse ) =>
		{
			if( lSuccess )
			{
				SceneManager.LoadScene( "ProtoMenu" );
			}
			else
			{
				m_LoadingText.text = "Auth Error:\r\n" + lResponse.Errors.JSON;
			}
		} );
	}
}
