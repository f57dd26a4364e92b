/*
 * Runs the profile bar, which flies pooled currency particles from a point to the coin or cash
 * display and splits a reward amount among them. The target display is handed the whole amount up
 * front, and each particle hands its share back as it lands, which also bounces that display's
 * tween group. Spawn requests made while the object is inactive are queued and replayed one frame
 * after it is next enabled. The bar also shows or hides itself as the main menu's swipe panel
 * changes focus. It keeps a stack of previous parents so it can be reparented for a while and then
 * restored.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Collections;
using System;

public class UIProfileDisplay : UIComponent {
	#region INNER CLASSES
	/// <summary>
	/// A queued spawn request; particleCount is how many particles fly, rewardAmount is the
	/// currency total shared among them.
	/// </summary>
	public struct ParticleReward {
		public CurrencyData.eType type;
		public int particleCount;
		public int rewardAmount;
		public Vector3 originPosition;

		public ParticleReward( CurrencyData.eType lType, int lAmount, Vector3 lFrom, int lRepresentativeAmount ) {
			type = lType;
			particleCount = lAmount;
			originPosition = lFrom;
			rewardAmount = lRepresentativeAmount;
		}
	}
	#endregion

	#region FIELDS
	[SerializeField]
	private TweenGroupController m_TweenController;

	[Header( "Particles" )]
	[SerializeField]
	private GameObjectPool m_ParticlePool;
	[SerializeField]
	private UICurrencyDisplay m_CoinTarget;
	[SerializeField]
	private UICurrencyDisplay m_CashTarget;

	private bool m_Visible = false;
	private bool m_FirstFocus = true;
	private System.Action m_CurrencyButtonCallback;

	private Stack<Transform> m_ParentQueue;

	private Queue<ParticleReward> m_PendingParticleRewards = new Queue<ParticleReward>();
	#endregion

	#region UICOMPONENT
	protected override void OnSetup( UIScreen lUIScreen ) {
		base.OnSetup( lUIScreen );

		m_ParentQueue = new Stack<Transform>();
		MainMenu lMainMenu = lUIScreen as MainMenu;
		if ( lMainMenu != null )
			lMainMenu.SwipeMenu.OnFocusChangeStarted += OnSwipePanelChanging;
	}

	private void OnEnable() {
		// Queued rewards are replayed one frame later, not during OnEnable itself.
		StartCoroutine( OnEnableNextFrame() );
	}

	private IEnumerator OnEnableNextFrame() {
		yield return null;

		if ( m_PendingParticleRewards != null ) {
			while ( m_PendingParticleRewards.Count > 0 )
				SpawnParticles( m_PendingParticleRewards.Dequeue() );
		}
	}
	#endregion

	#region FUNCTIONS
	public void SpawnParticles( ParticleReward lRewardPack ) {
		SpawnParticles( lRewardPack.type, lRewardPack.particleCount, lRewardPack.originPosition, lRewardPack.rewardAmount );
	}

	public void SpawnParticles( CurrencyData.eType lType, int lAmount, Vector3 lFrom, int lRepresentativeAmount ) {
		if ( gameObject.activeInHierarchy == true ) {
			// Any type other than SOFT goes to the cash display.
			UICurrencyDisplay lTarget = lType == CurrencyData.eType.SOFT ? m_CoinTarget : m_CashTarget;

			// Integer split with the remainder added to the last particle, e.g. 25 over 4
			// particles gives 6, 6, 6 and 7.
			int lEachRepresentativeAmount = lRepresentativeAmount / lAmount;
			int lRemainingRepresentativeAmount = lRepresentativeAmount - ( lEachRepresentativeAmount * lAmount );

			lTarget.DecreaseForParticles( lRepresentativeAmount );
			while ( lAmount > 0 ) {
				lAmount--;
				GameObject lObject = m_ParticlePool.GetObject();
				CurrencyParticle lParticle = lObject.GetComponent<CurrencyParticle>();

				Generic.ObjectAttach( lParticle.transform, m_ParticlePool.transform.parent );

				// add remaining to last particle
				if ( lAmount == 0 )
					lEachRepresentativeAmount += lRemainingRepresentativeAmount;

				// The destination is converted into this transform's local space before being
				// handed to the particle.
				lParticle.Init( lType, lFrom, transform.InverseTransformPoint( lTarget.ParticleTarget.position ), OnParticleComplete, lEachRepresentativeAmount );
			}
		} else {
			m_PendingParticleRewards.Enqueue( new ParticleReward( lType, lAmount, lFrom, lRepresentativeAmount ) );
		}
	}
	private void OnParticleComplete( CurrencyParticle lParticle ) {
		// Only PREMIUM and SOFT particles update a display; any other type is just returned to the
		// pool.
		if ( lParticle.CurrencyType == CurrencyData.eType.PREMIUM ) {
			m_CashTarget.IncreaseFromParticle( lParticle );
			m_TweenController.PlayTweenGroupForward( "CashBounce" );
		} else if ( lParticle.CurrencyType == CurrencyData.eType.SOFT ) {
			m_CoinTarget.IncreaseFromParticle( lParticle );
			m_TweenController.PlayTweenGroupForward( "CoinBounce" );
		}

		m_ParticlePool.ReturnToPool( lParticle.gameObject );
	}

	public void PushNewParent( Transform lNewParent ) {
		// Reparenting to the current parent is ignored, so no duplicate entry goes onto the stack.
		if ( lNewParent == transform.parent )
			return;

		m_ParentQueue.Push( transform.parent );
		transform.parent = lNewParent;
	}

	public void PopParent() {
		// Popping an empty stack leaves the parent unchanged.
		if ( m_ParentQueue.Count > 0 )
			transform.parent = m_ParentQueue.Pop();
	}

	private void OnSwipePanelChanging( UISwipeMenuPanel lTarget ) {
		SwipePanelBase lPanel = lTarget.GetComponent<SwipePanelBase>();
		// While AllowProfileBar is false the bar is inactive, so SpawnParticles queues its
		// requests instead of showing them.
		gameObject.SetActive( lPanel.AllowProfileBar );
	}

	public void ShowSettingsMenu() {
		UI.Instance.GetScreen<SettingsMenu>().ShowMenu();
	}
	#endregion
}
