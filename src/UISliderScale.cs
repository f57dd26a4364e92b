/*
 * Scales the target between m_From and m_To by the slider value passed through m_ScaleCurve, in
 * edit mode as well as at runtime.
 */
#region NAMESPACE
using UnityEngine;
#endregion



[ExecuteInEditMode()]
[RequireComponent( typeof( UISlider ) )]
public class UISliderScale : MonoBehaviour {
	#region MEMBERS
	[SerializeField] private Transform m_Target;
	[SerializeField] private AnimationCurve m_ScaleCurve;
	[SerializeField] private Vector3 m_From;
	[SerializeField] private Vector3 m_To;

	private UISlider m_Slider;
	#endregion

	#region UNITY
	void Start() {
		Init();
	}
	void OnEnable() {
		Init();
	}
	#endregion

	#region FUNCTIONS
	void Init() {
		// Init runs from both Start and OnEnable; the null check registers the onChange listener
		// only once.
		if ( m_Slider == null ) {
			m_Slider = GetComponent<UISlider>();

			m_Slider.onChange.Add( new EventDelegate( SliderUpdate ) );
		}
	}

	void SliderUpdate() {
		m_Target.localScale = Vector3.Lerp( m_From, m_To, m_ScaleCurve.Evaluate( m_Slider.value ) );
	}
	#endregion
}
