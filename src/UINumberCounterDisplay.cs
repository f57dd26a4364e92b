/*
 * Animates a label from a start number to an end number over m_CountTime seconds, and plays the
 * assigned tweens while it counts. Setup comes first: it hides the object, stores the range, the
 * formatter and the finish callback, and resets the elapsed time. StartCount then shows the
 * object, plays the tweens and lets Update advance the count each frame. Every step goes through
 * TryDoCount, which writes the formatted value to the label. Once the time fraction reaches 1, it
 * stops counting, resets the tweens and fires the callback; FinishCount jumps straight to that
 * point.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UINumberCounterDisplay : UIComponent {
	#region GET/SET
	public bool IsCounting => m_IsCounting;
	public float StartNumber { get; set; }
	public float EndNumber { get; set; }
	public float CountingNumber { get; set; }
	#endregion

	#region FIELDS

	[SerializeField, Tooltip("How it takes to go from start to end number")]
	private float m_CountTime = 1f;
	[SerializeField, Tooltip("Tweens on this component")]
	private UITweener[] m_Tweeners;

	private System.Func<float, string> m_CountingNumberStringFormatter;
	private System.Action m_OnFinish;

	/// <summary>
	/// Reset only by Setup, so after a count finishes a second StartCount without Setup completes
	/// on its next frame.
	/// </summary>
	private float m_CurrentCountTime;
	private bool m_IsCounting;

	private UILabel m_Label;
	#endregion

	#region UNITY
	private void Update() {
		if ( m_IsCounting ) {
			m_CurrentCountTime += Time.deltaTime;
			// Fraction of the count elapsed, e.g. 0.5 s of a 2 s count gives 0.25.
			float lTimeStep = Mathf.Clamp01( m_CurrentCountTime / m_CountTime );
			TryDoCount( lTimeStep );
		}
	}
	#endregion

	#region UICOMPONENT
	protected override void OnSetup( UIScreen lUIScreen ) {
		base.OnSetup( lUIScreen );
		m_Label = GetComponent<UILabel>();
	}
	protected override void OnSetup( SwipePanelBase lSwipePanel ) {
		base.OnSetup( lSwipePanel );
		m_Label = GetComponent<UILabel>();
	}
	#endregion

	#region FUNCTIONS
	public void SetText( string lText, System.Action lOnFinish = null ) {
		m_CountingNumberStringFormatter = null;
		m_Label.text = lText;
		m_OnFinish = lOnFinish;
	}
	public void Setup( float lStartNumber, float lEndNumber, System.Func<float, string> lCountingNumberStringFormatter, System.Action lOnFinish = null ) {
		// Hidden here so the counter only appears once StartCount runs.
		gameObject.SetActive( false );

		StartNumber = lStartNumber;
		EndNumber = lEndNumber;
		CountingNumber = StartNumber;
		m_OnFinish = lOnFinish;

		m_CurrentCountTime = 0f;
		m_CountingNumberStringFormatter = lCountingNumberStringFormatter;
	}

	public void StartCount() {
		if ( m_IsCounting == false ) {
			gameObject.SetActive( true );

			PlayTweens();
			m_IsCounting = true;
		}
	}
	public void StopCount() {
		m_IsCounting = false;
		StopTweens();
	}

	public void FinishCount() {
		TryDoCount( 1f );
	}

	private void TryDoCount( float lTimeStep ) {
		CountingNumber = Mathf.Lerp( StartNumber, EndNumber, Mathf.Clamp01( lTimeStep ) );

		// Without a formatter, for example after SetText, the label is left alone and the step is
		// treated as finished, so the callback still fires.
		if ( m_CountingNumberStringFormatter != null )
			m_Label.text = m_CountingNumberStringFormatter( CountingNumber );
		else
			lTimeStep = 1f;

		if ( lTimeStep >= 1f ) {
			StopCount();

			if ( m_OnFinish != null )
				m_OnFinish();
		}
	}
	private void PlayTweens() {
		foreach ( var lTweener in m_Tweeners ) {
			lTweener.enabled = true;
			lTweener.PlayForward();
		}
	}
	private void StopTweens() {
		foreach ( var lTweener in m_Tweeners ) {
			lTweener.ResetToBeginning();
			lTweener.enabled = false;
		}
	}

	#endregion
}
