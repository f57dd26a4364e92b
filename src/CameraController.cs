/*
 * Chooses which child CameraBehaviour drives the main camera and blends between the outgoing and
 * incoming one. Awake collects every CameraBehaviour under this object into a name-keyed table and
 * starts the default one. Callers switch behaviours through BeginUse, by reference or by name plus
 * the current variant. LateUpdate then copies the active pose onto the camera, or lerps
 * last-to-current along m_TransitionCurve while InTransition is set. Puck-on-puck collisions above
 * a speed threshold start a shake coroutine, which takes over the camera position through
 * m_Shaking.
 */
using UnityEngine;
using BrivaRo.Physics;
using BrivaRo.Physics2D;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// This class controls which camera behaviour drives the main camera and blends between them
/// </summary>
public class CameraController : SingletonMonoBehaviour<CameraController>
{
	/// <summary>
	/// Started with no blend at the end of Awake, so it is the first behaviour the camera follows.
	/// </summary>
	[SerializeField]
	private CameraBehaviour m_DefaultBehaviour;

	[SerializeField]
	private Camera			m_MainCamera;
	[SerializeField]
	private Transform		m_MainCameraTransform;

	/// <summary>
	/// Suffix tried first by name lookups: for name "MatchCam" and variant "Wide" the key
	/// "MatchCam_Wide" is checked before "MatchCam".
	/// </summary>
	[SerializeField]
	private string			m_CurrentBehaviourVariant = string.Empty;
	[SerializeField]
	private CameraBehaviour m_CurrentBehaviour;
	[SerializeField]
	private AnimationCurve	m_TransitionCurve;
	[SerializeField]
	private float			m_TransitionDuration;

	[SerializeField][Tooltip("Shaky cam variables for collisions between Puck/Puck and Puck/Ball")]
	private OnCollisionShakyCamVars m_OnCollisionShakyCamVars;
	[System.Serializable] private sealed class OnCollisionShakyCamVars {
		[Tooltip("Intensity of the shake.")]					public float m_Intensity			= 0.2f;		// This could be small as the camera is super close to the action, so moving by 0.04 would quickly appear weird.
		[Tooltip("Velocity at which shaky cam is enabled.")]	public float m_VelocityThreshold	= 12.5f;	// This is a bit lower than the small sparks just to make absolutely certain we've got it.
		[Tooltip("Duration (in seconds)")]						public float m_Duration				= 0.75f;	// This may be a bit too long when repeatedly hit.
	}

	public bool 					InTransition{get;private set;}
	private float					m_TransitionTimer;
	/// <summary>
	/// Blend progress from 0 to 1. It is kept after a blend ends so that BeginUse can invert it
	/// when a new switch interrupts a blend still in progress.
	/// </summary>
	private float					m_TransitionWeight		= 1.0f;
	private float 					m_TransitionTime 		= 1.0f;

	[SerializeField]
	private Transform 				m_PlayerInfoAnchor;	
	
	private float					m_AspectScale;
	/// <summary>
	/// True while CameraShake runs. It stops LateUpdate from overwriting the camera position, so
	/// the shake offsets stay visible.
	/// </summary>
	private bool					m_Shaking;

	/// <summary>
	/// The behaviour being blended away from. It still gets InternalUpdate each frame until the
	/// blend ends.
	/// </summary>
	private CameraBehaviour			m_LastBehaviour;

	private System.Collections.Generic.Dictionary<string, CameraBehaviour> m_CameraBehaviours;

	public float AspectScale
	{
		get{return m_AspectScale;}
	}

	public CameraBehaviour CurrentBehaviour
	{
		get{return m_CurrentBehaviour;}
	}

	public CameraBehaviour DefaultBehaviour
	{
		get{return m_DefaultBehaviour;}
	}

	public bool SkipTransition{get;set;}

	public Transform MainCameraTransform
	{
		set {	m_MainCameraTransform = value;}
		get { 	return m_MainCameraTransform;	}
	}
	
	public Camera Camera
	{
		get { return m_MainCamera; }
	}

	/// <summary>
	/// Registers every child behaviour, including inactive ones, before anything can look one up by
	/// name. base.Awake must run first so Instance is set.
	/// </summary>
	public override void Awake()
	{
		//set up instache
		base.Awake();

		CameraBehaviour[] lBehaviours = GetComponentsInChildren<CameraBehaviour>(true);
		m_CameraBehaviours = new System.Collections.Generic.Dictionary<string, CameraBehaviour>();

		for(int i = 0; i < lBehaviours.Length; i++)
		{
			CameraBehaviour lBehaviour = lBehaviours[i];

			// The key is the GameObject name after its first underscore:
			// "CameraBehaviour_MatchCam_Wide" becomes "MatchCam_Wide", and a name with no
			// underscore is used whole. Two children yielding the same key make Add throw, which
			// stops the rest of Awake.
			m_CameraBehaviours.Add(lBehaviour.name.Substring(lBehaviour.name.IndexOf('_') + 1), lBehaviour);
			lBehaviour.Controller = this;
			lBehaviour.Reset();

			// Every behaviour starts inactive, and only BeginUse brings one into play.
			lBehaviour.gameObject.SetActive(false);
		}

		BeginUse(m_DefaultBehaviour, false);
		m_AspectScale = 1.5f;
	}

	/// <summary>
	/// Subscribes in Start rather than Awake, so it relies on the LobbyController and
	/// PhysicsManager singletons existing by then.
	/// </summary>
	void Start()
	{		
		//subscribe for events
		LobbyController.Instance.OnCreateMatchForLobby += Event_OnCreateMatchForLobby;

		// Subscribe to physics events
		PhysicsManager.Instance.Events.OnCollision += PhysicsEvent_OnCollision;
	}

	void OnDestroy()
	{
		// Unsubscribe from physics events
		PhysicsManager.Instance.Events.OnCollision -= PhysicsEvent_OnCollision;
	}

	/// <summary>
	/// Runs after the frame's Update calls. Behaviours are evaluated here, then their pose is
	/// pushed to the camera.
	/// </summary>
	private void LateUpdate()
	{
		if(m_CurrentBehaviour != null)
		{
			m_CurrentBehaviour.InternalUpdate();

			// While SkipTransition is true, the else branch snaps to the current pose and the
			// timer does not advance. InTransition stays set, and the last behaviour is not ended
			// until skipping is turned off.
			if(InTransition && !SkipTransition)
			{
				m_LastBehaviour.InternalUpdate();

				m_TransitionTimer	+= Time.deltaTime;
				// Example: m_TransitionTime 0.5 and 0.2 s elapsed gives a weight of 0.4, which is
				// then shaped by m_TransitionCurve.
				m_TransitionWeight	= m_TransitionTimer / m_TransitionTime;
				if(m_TransitionWeight >= 1.0f)
				{
					InTransition		= false;
					m_TransitionWeight 	= 1.0f;

					// The blend still finishes this frame using the ended behaviour's last pose at
					// weight 1, so the final frame lands exactly on the new behaviour.
					_EndUse(m_LastBehaviour);
				}

				float lTarget = m_TransitionCurve.Evaluate(m_TransitionWeight);

				m_MainCameraTransform.position	= Vector3.	Lerp(m_LastBehaviour.Position, 	m_CurrentBehaviour.Position, 	lTarget);
				m_MainCameraTransform.rotation	= Quaternion.Lerp(m_LastBehaviour.Rotation, 	m_CurrentBehaviour.Rotation,	lTarget);
				// FOV is blended linearly with the curved weight: 60 to 40 at lTarget 0.25 gives
				// 55.
				m_MainCamera.fieldOfView		= m_LastBehaviour.FOV * (1.0f - lTarget) + (m_CurrentBehaviour.FOV) * lTarget;
			}
			else
			{
				if(!m_Shaking)
				{
					m_MainCameraTransform.position		= m_CurrentBehaviour.Position;
				}
				m_MainCameraTransform.rotation	= m_CurrentBehaviour.Rotation;
				m_MainCamera.fieldOfView		= m_CurrentBehaviour.FOV;

				// orthographicSize is only copied in orthographic mode. BeginUse already sets the
				// orthographic flag and size at switch time.
				if(m_CurrentBehaviour.Orthographic)
				{
					m_MainCamera.orthographicSize	= m_CurrentBehaviour.OrthographicSize;
				}
			}
		}
	}

	/// <summary>
	/// Every match camera, including inactive ones, starts flipped when the argument is false. For
	/// a lobby match this means when the blue team is not local.
	/// </summary>
	void TrySetStartingFlipOnMatchCamera(bool lIsTrueLocalPlayer = true)
	{
		CameraBehaviour_MatchCam[] lMatchCameras = gameObject.GetComponentsInChildren<CameraBehaviour_MatchCam>(true);
		foreach (CameraBehaviour_MatchCam lCurrent in lMatchCameras)
		{
			lCurrent.StartFlipped = !lIsTrueLocalPlayer;
		}
	}

	/// <summary>
	/// Only affects later name lookups. The active behaviour is not re-resolved.
	/// </summary>
	public void SetBehvaiourVariant(string lVariation)
	{
		m_CurrentBehaviourVariant = lVariation;
	}

	public string GetBehaviourVariant()
	{
		return m_CurrentBehaviourVariant;
	}

	public CameraBehaviour BeginUse(string lName, bool lUseTransition = true)
	{
		// Like the CameraBehaviour overload, this overload uses m_TransitionDuration.
		return BeginUse(lName, lUseTransition ? m_TransitionDuration : 0.0f);
	}

	/// <summary>
	/// Resolves with the current variant first. An unknown name gives null, which the core overload
	/// ignores and returns unchanged.
	/// </summary>
	public CameraBehaviour BeginUse(string lName, float lTransitionTime)
	{
		return BeginUse(_GetBehaviour(lName), lTransitionTime);
	}

	public CameraBehaviour BeginUse(CameraBehaviour lBehaviour, bool lUseTransition = true)
	{
		return BeginUse(lBehaviour, lUseTransition ? m_TransitionDuration : 0.0f);
	}

	/// <summary>
	/// Core switch that all other overloads funnel into. Passing null or the already current
	/// behaviour changes nothing and returns the argument.
	/// </summary>
	public CameraBehaviour BeginUse(CameraBehaviour lBehaviour, float lTransitionTime)
	{
		if(lBehaviour != null && lBehaviour != m_CurrentBehaviour)
		{
			m_MainCamera.orthographic		= lBehaviour.Orthographic;
			m_MainCamera.orthographicSize	= lBehaviour.OrthographicSize;

			m_LastBehaviour		= m_CurrentBehaviour;
			m_CurrentBehaviour	= lBehaviour;

			if(m_LastBehaviour != null)
			{
				// The outgoing behaviour is ended here. For a blended switch, LateUpdate keeps
				// updating it and calls EndUse on it again once the blend completes.
				m_LastBehaviour.EndUse();
			}

			lBehaviour.BeginUse();
			lBehaviour.InternalUpdate();

			InTransition					= lTransitionTime > 0.0f && m_LastBehaviour != null;
			m_TransitionTime				= lTransitionTime;
			// Inverting the weight lets an interrupted blend resume at the mirrored point: a
			// switch at weight 0.3 starts the new blend at 0.7, while a finished blend (1)
			// restarts at 0.
			m_TransitionWeight				= 1.0f - m_TransitionWeight;

			if(lTransitionTime <= 0 || m_LastBehaviour == null)
			{
				m_TransitionWeight = 1.0f;
			}

			if(InTransition)
			{
				// Example: time 0.5 and weight 0.7 give a timer of 0.35, so LateUpdate continues
				// from 70% instead of restarting.
				m_TransitionTimer			= m_TransitionTime * m_TransitionWeight;
				m_MainCameraTransform.position		= m_CurrentBehaviour.Position;
				m_MainCameraTransform.rotation	= m_CurrentBehaviour.Rotation;
				m_MainCamera.fieldOfView		= m_CurrentBehaviour.FOV;
			}
		}

		return lBehaviour;
	}

	/// <summary>
	/// Ends both behaviours and nulls them, after which LateUpdate leaves the camera untouched
	/// until the next BeginUse.
	/// </summary>
	public void ClearCameraBehaviour()
	{
		if (m_LastBehaviour != null)
		{
			_EndUse(m_LastBehaviour);
		}
		
		if (m_CurrentBehaviour != null)
		{
			_EndUse(m_CurrentBehaviour);
		}

		m_CurrentBehaviour 	= null;
		m_LastBehaviour 	= null;
	}

	public CameraBehaviour FindBehaviour(string lBehaviour)
	{
		return _GetBehaviour(lBehaviour);
	}

	private void _EndUse(CameraBehaviour lBehaviour)
	{
		lBehaviour.EndUse();
	}

	/// <summary>
	/// Returns null before Awake has built the table. With an empty variant the key tried first is
	/// the name followed by "_", and then the bare name.
	/// </summary>
	private CameraBehaviour _GetBehaviour(string lName, string lVariation = null)
	{
		if(m_CameraBehaviours != null)
		{
			if(string.IsNullOrEmpty(lVariation))
			{
				lVariation = m_CurrentBehaviourVariant;
			}

			//check with variation
			string lFullName = string.Format("{0}_{1}", lName, lVariation);
			CameraBehaviour lCameraBehaviour = null;
			if(m_CameraBehaviours.TryGetValue(lFullName, out lCameraBehaviour))
			{
				return lCameraBehaviour;
			}

			//then check without
			if(m_CameraBehaviours.TryGetValue(lName, out lCameraBehaviour))
			{
				return lCameraBehaviour;
			}
		}

		return null;
	}

	/// <summary>
	/// Resets only tween groups on active children, because GetComponentsInChildren is called
	/// without includeInactive.
	/// </summary>
	private void OnPreRestart()
	{
		TweenGroupController[] lTweens = GetComponentsInChildren<TweenGroupController>();
		for(int i = 0; i < lTweens.Length; i++)
		{
			lTweens[i].Reset();
		}
	}

	private void PhysicsEvent_OnCollision(Intersection collisionInfo)
	{
		bool lCollisionBetweenPucks = collisionInfo.BodyA.body.gameObject.CompareTag(Tags.PUCKS) && collisionInfo.BodyB.body.gameObject.CompareTag(Tags.PUCKS);
		if (lCollisionBetweenPucks)
		{
			// Shake strength depends on relative speed, so two pucks moving together at the same
			// velocity do not trigger it.
			FpVector2 lVelocityDiff = collisionInfo.BodyA.body.Velocity - collisionInfo.BodyB.body.Velocity;
			float lVelocityMagnitude = Mathf.Abs (lVelocityDiff.magnitude.FloatValue);

			if (lVelocityMagnitude >= m_OnCollisionShakyCamVars.m_VelocityThreshold) {
				// Each qualifying collision starts its own coroutine. Overlapping shakes all write
				// the position, and whichever finishes first clears m_Shaking.
				StartCoroutine(CameraShake(m_OnCollisionShakyCamVars.m_Duration));
			}
		}
	}
						
	private void Event_OnCreateMatchForLobby(TeamController lBlueTeam, TeamController lRedTeam, bool lIsBlueTeamLocal)
	{
		TrySetStartingFlipOnMatchCamera(lIsBlueTeamLocal);
	}

	//shamelessly stolen from here: https://forum.unity3d.com/threads/easy-2d-screen-shake.299054/ & modified accordingly
	System.Collections.IEnumerator CameraShake(float duration)
	{
		// Waits for the end of the frame so the first offset is applied after that frame's
		// LateUpdate has placed the camera.
		yield return new WaitForEndOfFrame();

		float t = 0.0f;
		m_Shaking = true;

		while (t < duration && m_CurrentBehaviour != null)
		{
			Vector3 lOriginalCamPos = m_CurrentBehaviour.Position;//update position to where the camera is right now
			t += Time.deltaTime;

			float lPercentComplete = t / duration;
			// Full strength for the first 75% of the duration, then a linear fade to zero. With a
			// duration of 0.75, t 0.6 gives 80% complete, 4*0.8-3 = 0.2, and a damper of 0.8.
			float lDamper = 1.0f - Mathf.Clamp(4.0f * lPercentComplete - 3.0f, 0.0f, 1.0f);

            float random_x = Random.value * 2.0f - 1.0f;//new value by which we will shake the cam
            float random_y = Random.value * 2.0f - 1.0f;

            random_x *= m_OnCollisionShakyCamVars.m_Intensity * lDamper;
            random_y *= m_OnCollisionShakyCamVars.m_Intensity * lDamper;

			// Offsets only x and y around the behaviour's live position, using Camera.main rather
			// than m_MainCameraTransform.
			Camera.main.transform.position = new Vector3(lOriginalCamPos.x + random_x, lOriginalCamPos.y + random_y, lOriginalCamPos.z);

            yield return null;
        }
        
        // Snaps back to the unshaken pose unless the behaviour was cleared, which also ends the
        // loop early.
        if (m_CurrentBehaviour != null)
            Camera.main.transform.position = m_CurrentBehaviour.Position;
        m_Shaking = false;
    }
}
