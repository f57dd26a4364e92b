/*
 * Shows a turn timer and a turn-change flash. The timer's own material takes the fill and a fade
 * alpha scaled by TIMER_ALPHA. The flash colour and its alpha go through one MaterialPropertyBlock
 * shared by all renderers in m_Objects. SwitchToActivePlayer starts TurnFlash after an optional
 * delay, FadeOut starts the fade-out, and Update advances whichever is running until the state
 * drops to Off.
 */
using UnityEngine;
using System.Collections;

public class TimeWarning : MonoBehaviour 
{
	[SerializeField]
	AnimationCurve m_Curve;
	[SerializeField]
	AnimationCurve m_CurveSwitch;
	[SerializeField]
	MeshRenderer[] m_Objects;
	[SerializeField] private Color m_ColorPlayer;
	[SerializeField] private Color m_ColorEnemy;
    [SerializeField] private MeshRenderer m_Timer;

    /// <summary>
    /// m_Time drives the flash curve, and m_Fade runs from 0 to 1 and scales the timer alpha.
    /// </summary>
    private float m_Time = 0;
	private float m_Fade;
	private Color m_Color;
	private MaterialPropertyBlock m_MaterialPropertyBlock;

	enum eState
	{
		Off,
		FadeOut,
		TurnFlash,
		On
	}
	private eState m_State = eState.On;

    /// <summary>
    /// At full fade the timer gets 0.3 alpha.
    /// </summary>
    static readonly float TIMER_ALPHA = 0.3f;

    void Start ()
	{
		m_MaterialPropertyBlock = new MaterialPropertyBlock();
		// SetALpha only changes the block; UpdateAlpha must follow to push it to the renderers.
		SetALpha(0f);
		UpdateAlpha ();
	}

	// Update is called once per frame
	void Update () 
	{
		Color lCurrentColor = m_Timer.material.GetColor ("_Color");
		switch(m_State)
		{
				case eState.FadeOut:
						// Drops by 2 per second, so a fade from 1 takes 0.5 s.
						m_Fade -= (Time.deltaTime * 2);
						lCurrentColor.a =  m_Fade * TIMER_ALPHA;
						m_Timer.material.SetColor ("_Color", lCurrentColor);
							
						if(m_Fade <= 0)
						{
								m_Fade = 0;
								m_Time = 0;
								m_State = eState.Off;
								lCurrentColor.a = m_Fade * TIMER_ALPHA;
								m_Timer.material.SetColor ("_Color", lCurrentColor);
						}
						break;
				case eState.TurnFlash:
						// Rises by 0.5 per second, so the flash lasts 2 s.
						m_Fade += Time.deltaTime/2f;
						lCurrentColor.a =  m_Fade * TIMER_ALPHA;
						m_Timer.material.SetColor ("_Color", lCurrentColor);
						if(m_Fade >= 1.0f)
						{
								lCurrentColor.a =  m_Fade * TIMER_ALPHA;
								m_Timer.material.SetColor ("_Color", lCurrentColor);
								m_Fade = 1f;
								m_Time = 0f;
								m_State = eState.Off;
								SetALpha(0f);
								UpdateAlpha();
						}
						break;
		}
	
		// This runs after the switch, so on the frame TurnFlash ends the objects keep the zero
		// alpha set above. Over the 2 s flash, m_Time reaches about 1.33 on the curve's time axis.
		if(m_State == eState.TurnFlash)
		{
				m_Time += Time.deltaTime / 1.5f;
				SetALpha(m_CurveSwitch.Evaluate(m_Time));
				UpdateAlpha ();
		}
		else if(m_State != eState.Off)
		{
				m_Time += Time.deltaTime;
		}
	}

	public void SetALpha(float lAlpha)
	{
		m_Color.a = lAlpha;
		m_MaterialPropertyBlock.SetColor ("_Color", m_Color);
	}
	
	public void UpdateAlpha()
	{
		 if(m_Objects != null)
		 {
			for(int i = 0; i < m_Objects.Length;i++)
			{
				if(m_Objects[i] != null)
				{
					 m_Objects[i].SetPropertyBlock(m_MaterialPropertyBlock);					
				}
			}
		 }
	}

	public void SwitchToActivePlayer(bool isPlayer, float delay = 0.0f)
	{
		StartCoroutine(DelayedPlayerFlash(isPlayer, delay));	
	}

    public void SetTimeBar(float amount)
    {
        m_Timer.material.SetFloat("_Fill", amount);
    }

    public void SetPlayerSide(bool playerA)
    {
        Vector3 scale = m_Timer.transform.localScale;

        // Player A gets positive y and negative x scale; the other side mirrors both axes.
        scale.y = playerA ? Mathf.Abs(scale.y) : -Mathf.Abs(scale.y);
        scale.x = playerA ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);

        m_Timer.transform.localScale = scale;
    }

    IEnumerator DelayedPlayerFlash(bool isPlayer, float delay)
	{
		if(delay > 0.0f)
			yield return new WaitForSeconds(delay);

		// Only the tint changes; the current flash alpha is kept.
		float _originalAlpha = m_Color.a;
		m_Color = isPlayer ? m_ColorPlayer : m_ColorEnemy;
		m_Color.a = _originalAlpha;
		m_Fade = 0;
		m_Time = 0;
		m_State = eState.TurnFlash;
	}

	internal void FadeOut()
	{
		m_State = eState.FadeOut;
		m_Fade = 1f;
		m_Time = 0f;
	}
}
