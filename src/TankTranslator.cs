/*
 * A press of A or D shifts the object sideways by TranslateDistance, A along its right axis and D
 * the opposite way, and when TrailTranslationEnabled the same offset is passed to each trail
 * renderer on it or its children.
 */
using UnityEngine;

using PigeonCoopToolkit.Effects.Trails;

public class TankTranslator : MonoBehaviour {

	public float TranslateDistance;
	
	public bool TrailTranslationEnabled;
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 lTranslationAmount = Vector3.zero;
	
		// If both keys go down in one frame, A wins.
		if (Input.GetKeyDown (KeyCode.A))
		{
			lTranslationAmount = transform.right * TranslateDistance;
		}
		else if (Input.GetKeyDown (KeyCode.D))
		{
			lTranslationAmount = -transform.right * TranslateDistance;
		}
			
		if (lTranslationAmount != Vector3.zero)
		{
			transform.Translate (lTranslationAmount);
			
			if (TrailTranslationEnabled)
			{
				foreach (TrailRenderer_Base lTrail in GetComponentsInChildren<TrailRenderer_Base>())
				{
						lTrail.Translate (lTranslationAmount);
				}
			}
		}
	}
}
