/*
 * Singleton asset of input tuning: the world-space range of drag distances that count, a curve
 * that remaps drag force non-linearly, and the time window in seconds for a double tap.
 */
using ZenveVio;
using UnityEngine;

namespace BriviRix
{
	[ CreateAssetMenu( fileName = "InputData", menuName = "Input/Input Data" ) ]
	public class InputData : Singleton< InputData >
	{
		[Header("Dragging")]
		[Tooltip("Min(x) and Max(y) drag distance in world space that will be considered.")]
		public Vector2 DragThresholds;

		[Tooltip( "Curve to remap the dragging force to allow for non-linear response.")]
		public AnimationCurve ForceCurve;

		[Tooltip( "Window in seconds for two clicks/taps to be considered a double tap" )]
		public float DoubleClickTime;
	}
}
