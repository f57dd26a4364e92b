using System.Collections.Generic;
using UnityEngine;
using BriviRix;
using BriviRix.Visual;
using BriviRix.FixedMath;
using System;
using BriviRix.FixedMath.UnityExtension;

namespace BriviRix
{
    /// <summary>
    /// This turns a drag around the selected puck into a flick force. The drag vector is rotated by
    /// the angle the fingers sweep and lengthened by the radial distance they move.
    /// </summary>
    public class DragInputController : IMatchInput
    {
        #region Fields

        bool m_InitialVectorSet = false;

        Vector3
            m_ControlCenter = Vector3.zero,
            m_CurrentVector;

		List<InputPoint> m_InputPoints;

        /// <summary>
        /// A new touch can select a puck only after input has been fully released, so a held drag
        /// cannot reselect on the frame after release.
        /// </summary>
        private bool m_NewTouchValid = true;

		private const int
			InvalidPuckId = -1;

		#endregion
        #region Enums and Classes

        class InputPoint
		{
			public int touchID;
			public Vector3 controlCenter;
			public Vector3 previous;
			public Vector3 current;
		}

        #endregion

        #region Constructors

        public DragInputController()
        {
            m_InputPoints = new List<InputPoint>();
            m_InitialVectorSet = false;
            m_CurrentVector = Vector3.zero;

			m_ControlCenter = Vector3.zero;
			SelectedPuckId = InvalidPuckId;
			Pucks = new Puck[0];
        }

        #endregion

        #region Properties
		
        public static DragInputController Instance;
        public GameObject ActiveTarget;

        private bool IsPuckSelected
		{
			get {
				return SelectedPuckId >= 0;
			}
		}

        private bool InputActive
        {
            get
            {
                return m_InputPoints != null && m_InputPoints.Count > 0;
            }
        }

        public bool IsAtMaxForce
        {
            get
            {
                return ForcePercentage >= 1.0f;
            }
        }
        #endregion

        #region Auto Properties

        public FpVector2 Force { get; private set; }
        public float ForcePercentage { get; private set; }
        public bool Released { get; private set; }

        public int SelectedPuckId { get; private set; }

        #endregion

        #region Methods
        public void Clear ()
        {
            SelectedPuckId = InvalidPuckId;
            m_CurrentVector = Vector3.zero;

            m_InputPoints.Clear ();
            m_InitialVectorSet = false;

            Force = FpVector2.zero;
            ForcePercentage = 0.0f;
            Released = false;

            // A touch that is still held when Clear is called cannot select until the input is
            // lifted.
            m_NewTouchValid = false;
        }

		public void Update(float deltaTime)
        {
			Camera
				lCamera = Camera.main;

			// We have released drag
			if (!MouseOrTouchDown ()) 
			{
				m_NewTouchValid = true;
			} 

			if (lCamera != null) 
			{
				// Raycast to the floor to find out where in world space the drag points are.
				float
					lMagnitudeDelta = 0, //Used for determining how far away from current force we wish to 'drag'
					lAngleDelta = 0; //Used to find the signed angle between inputs and thus give drag circular values about the center.

				// We currently have a puck selecting, track it as we move / attempt to move it.
				if (IsPuckSelected)
				{
					if (Input.mousePresent)
					{
						if (Input.GetMouseButton(0))
						{
							if (lCamera != null)
							{
								Ray
									lRay = lCamera.ScreenPointToRay(Input.mousePosition);

								var result = RaycastingUtils.Instance.GetHitOnTarget(RaycastingUtils.Instance.FloorCollider.transform, lRay, 1);
								if (result != null)
								{
									// The mouse reuses the invalid puck id as its touch id, which
									// keeps it apart from the finger ids.
									_ProcessPoint(InvalidPuckId, result.Hit.point, ref lMagnitudeDelta, ref lAngleDelta);
								}
							}
						}
						else
						{
							InputPoint ip = _GetInputPointForTouchID(InvalidPuckId);
							if (ip != null)
								m_InputPoints.Remove(ip);
						}
					}
					else
					{
						for (int i = 0; i < Input.touchCount; ++i)
						{
							if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
							{
								InputPoint ip = _GetInputPointForTouchID(Input.touches[i].fingerId);
								if (ip != null)
									m_InputPoints.Remove(ip);
							}
							else
							{
								Ray
									lRay = lCamera.ScreenPointToRay(Input.touches[i].position);
								var newInputPoint = RaycastingUtils.Instance.GetHitOnTarget(RaycastingUtils.Instance.FloorCollider.transform, lRay, 1);
								if (newInputPoint != null)
									_ProcessPoint(Input.touches[i].fingerId, newInputPoint.Hit.point, ref lMagnitudeDelta, ref lAngleDelta);
							}
						}
					}

					// Process results of inputs here

					// Check that drag is still happening
					if (m_InputPoints.Count == 0)
					{
						m_InitialVectorSet = false;
					}
					else
					{
						if (!m_InitialVectorSet)
						{
							m_InitialVectorSet = true;
							// The first drag vector runs from the puck to the first input point.
							// After that it changes only by the accumulated deltas.
							m_CurrentVector = m_InputPoints[0].current - m_ControlCenter;
						}

						m_CurrentVector = Quaternion.AngleAxis(lAngleDelta, Vector3.up) * m_CurrentVector;
						// The magnitude change is applied along the vector's direction. A zero
						// vector stays zero because its normalized form is zero.
						m_CurrentVector = m_CurrentVector + m_CurrentVector.normalized * lMagnitudeDelta;
					}
					// Calculate and apply puck force

					UpdateForce(m_CurrentVector);

					// Flag release
					if (Released)
					{
						// Deselect puck on release frame
						SelectedPuckId = InvalidPuckId;
						Released = false;
					}
					else
					{
						Released = !InputActive;
						// Were we just released?
						if (Released)
						{
							m_CurrentVector = Vector3.zero; //Hack to ensure that we don't have controlled drop on release with 'Click' flag enabled
						}
					}
				}
				else
				{
					// No current selected puck, check if try select a puck at the input position

					if (MouseOrTouchDown() && m_NewTouchValid && lCamera != null)
					{
						Vector3
							lMousePos = MouseOrTouchPosition();

						Ray
							lRay = lCamera.ScreenPointToRay(lMousePos);

						RaycastHit
							lHit;
						// If we have hit a puck
						if (Physics.Raycast(lRay, out lHit, Mathf.Infinity))
						{
							Puck
								lPuck = lHit.collider.GetComponent<Puck>();

							if(lPuck == null)
								lPuck = lHit.collider.GetComponentInParent<Puck>();

							// Only pucks in Pucks can be selected. The collider may sit on a child
							// object of the puck.
							if (lPuck != null && Pucks.Contains(lPuck))
							{
								SelectedPuckId = lPuck.PuckId;
								ResetControlPoint(lPuck.transform.position);
								Force = FpVector2.zero;
								m_NewTouchValid = false;
							}
						}
					}
				}
            }
            else
            {
                m_InputPoints.Clear();
                m_InitialVectorSet = false;
                m_CurrentVector = Vector3.zero;
            }
		}

		private bool MouseOrTouchDown(int lMouseButton = 0)
        {
			for (int i = 0; i < Input.touchCount; ++i)
            {
				if (Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Moved)
					return true;
            }
			return Input.GetMouseButton(lMouseButton);
        }

		private Vector3 MouseOrTouchPosition(int lTouchIndex = 0)
        {
			//Loop through all touches till we reach specified index.
			for (int i = 0; i < Input.touchCount; ++i) 
				if (i == lTouchIndex)
					return Input.touches[i].position;

			//If for some reason  we are unable to do so grab mouse ppostion.
            return Input.mousePosition;
        }

        #endregion

        #region Properties

        public ICollection<Puck> Pucks { get; set; }

        #endregion

        private void UpdateForce(Vector3 lForce)
        {
            InputData lData = ZenveVio.Singleton<InputData>.Instance;
            // Drags shorter than the first threshold give no force. Above it, the percentage is
            // the length past the first threshold divided by the threshold span. For example, with
            // thresholds (1, 5) a length of 3 gives 2/4 = 0.5, which the force curve then shapes. The z component of
            // the world vector becomes the y component of the force.
            if (lForce.sqrMagnitude > lData.DragThresholds.x * lData.DragThresholds.x)
            {
                ForcePercentage = Mathf.Clamp01((lForce.magnitude - lData.DragThresholds.x) /
                                                (lData.DragThresholds.y - lData.DragThresholds.x));
                lForce = Vector3.Normalize(lForce) * lData.ForceCurve.Evaluate(ForcePercentage);
                Force = new FpVector2((FpValue)lForce.x, (FpValue)lForce.z);
            }
            else
            {
                ForcePercentage = 0.0f;
                Force = FpVector2.zero;
            }
        }
        
        private void ResetControlPoint(Vector3 lControlPoint)
        {
            m_ControlCenter = lControlPoint;
            m_CurrentVector = Vector3.zero;
            m_InputPoints.Clear();
            m_InitialVectorSet = false;
        }

        private void _ProcessPoint(int lID, Vector3 lCurrentWorldPoint, ref float lMagnitudeDelta, ref float lAngleDelta)
        {
            InputPoint ip = _GetInputPointForTouchID(lID);

            //If we have no valid ip yet for this ID then create one. Now all subsequent frames we can use our 3->1->2->3 logic to figure out values.
            if (ip == null)
            {
                ip = new InputPoint();
                ip.touchID = lID;
                ip.previous = lCurrentWorldPoint;
                ip.current = lCurrentWorldPoint;
                ip.controlCenter = m_ControlCenter;

                m_InputPoints.Add(ip);
            }

            // A new point first gets previous equal to current, so its first frame adds zero
            // deltas.
            ip.previous = ip.current;
            ip.current = lCurrentWorldPoint;


            Vector3
                cP = ip.current - ip.controlCenter,
                cI = ip.previous - ip.controlCenter;


            lMagnitudeDelta += cP.magnitude - cI.magnitude;
            // The angle is measured about the down axis, so the sign matches the AngleAxis
            // rotation about the up axis at the call site.
            lAngleDelta += _GetSignedAngle(cP, cI, -Vector3.up);
        }

        private InputPoint _GetInputPointForTouchID(int lTouchID)
        {
            for (int i = 0; i < m_InputPoints.Count; i++)
            {
                if (m_InputPoints[i].touchID == lTouchID)
                    return m_InputPoints[i];
            }
            return null;
        }

        /// <summary>
        /// Gets the angle between two vectors around a normal vector.
        /// (Return in degrees, so don't forget to convert to radians)
        /// </summary>
        public static float _GetSignedAngle(Vector3 lVectorA, Vector3 lVectorB, Vector3 lNormal)
        {
            // The result lies in the range -180 to 180 degrees.
            return Mathf.Atan2(Vector3.Dot(lNormal, Vector3.Cross(lVectorA, lVectorB)), Vector3.Dot(lVectorA, lVectorB)) * Mathf.Rad2Deg;
        }
    }
}
