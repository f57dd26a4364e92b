/*
 * Animator state behaviour that, on each update of its state, writes the normalised horizontal and
 * vertical input into the animator's matching float parameters, with damping.
 */
using UnityEngine;

public class PlayerBehaviour : StateMachineBehaviour {

	public float m_Damping = 0.15f;
	
	// Magic to avoid ID Strings.
	readonly int m_HashHorizontalPara = Animator.StringToHash("Horizontal");
	readonly int m_HashVerticalPara = Animator.StringToHash("Vertical");
	
	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateinfo, int layerIndex )
	{
		float h = Input.GetAxis( "Horizontal" );
		float v = Input.GetAxis( "Vertical" );
		
		// Normalising gives diagonal input unit length. Zero input stays at (0,0).
		Vector2 normalizedDir = new Vector2( h, v ).normalized;
		
		animator.SetFloat( m_HashHorizontalPara, normalizedDir.x, m_Damping, Time.deltaTime );
		animator.SetFloat( m_HashVerticalPara, normalizedDir.y, m_Damping, Time.deltaTime );
		
	}
}
