/*
 * Projects the mouse or touches onto the floor collider and builds one drag vector out from a
 * control center that several fingers can rotate and stretch together. Each frame, every held
 * point adds its change in distance from the center and its signed turn about the vertical axis.
 * These sums rotate and lengthen m_CurrentVector. The vector is seeded from the first point when
 * input begins and cleared once every point is gone. DragInputController reads CurrentVector and
 * InputActive and sets the center with ResetControlPoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPointDragControl : MonoBehaviour
{
    #region Classes
    private class InputPoint
    {
        public int touchID;
        public Vector3 controlCenter;
        public Vector3 previous;
        public Vector3 current;
    }
    #endregion
    #region Statics
    /// <summary>
    /// Returns the angle from A to B in degrees, positive when A×B points along the normal.
    /// Example: A = (1,0,0), B = (0,0,1) and normal up gives A×B = (0,-1,0), so atan2(-1, 0) = -90.
    /// </summary>
    public static float _GetSignedAngle(Vector3 lVectorA, Vector3 lVectorB, Vector3 lNormal)
    {
        return Mathf.Atan2(
                Vector3.Dot(lNormal, Vector3.Cross(lVectorA, lVectorB)),
                Vector3.Dot(lVectorA, lVectorB)) * Mathf.Rad2Deg;
    }
    #endregion 
    #region Fields/Properties
    private Vector3 m_ControlCenter = Vector3.zero;
    private bool m_InitialVectorSet;
    private Vector3 m_CurrentVector;
    private List<InputPoint> m_InputPoints;
    #endregion
    #region MonoBehaviour
    #region Methods
    #region Properties
    /// <summary>
    /// Current drag vector
    /// </summary>
    public Vector3 CurrentVector { get { return m_CurrentVector; } }

    /// <summary>
    /// Whether or not there is at least one touch 
    /// </summary>
    public bool InputActive
    {
        get
        {
            return m_InputPoints != null && m_InputPoints.Count > 0;
        }
    }
    #endregion 
    private void Awake()
    {
        m_InputPoints = new List<InputPoint>();
        m_InitialVectorSet = false;
        m_CurrentVector = Vector3.zero;
        m_ControlCenter = Vector3.zero;
    }

    #region MonoBehaviour

    private void Update()
    {
        float magnitudeDelta = 0.0f;
        float angleDelta = 0.0f;
        // When a mouse is present, touches are ignored. The mouse uses ID -1 so it does not share
        // an entry with a touch finger ID.
        if (Input.mousePresent)
        {
            if(Input.GetMouseButton(0))
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				var hit = SingletonMonoBehaviour<RaycastingUtils>.Instance.GetHitOnTarget(SingletonMonoBehaviour<RaycastingUtils>.Instance.FloorCollider.transform, ray, 1);
                // If the ray misses the floor, the point keeps its old positions and adds nothing
                // this frame, but it stays in the list.
                if (hit != null)
                {
                    Vector3 worldPos = hit.Hit.point;
                    _ProcessPoint(-1, worldPos, ref magnitudeDelta, ref angleDelta);
                }
            }
            else
            {
                InputPoint inputPoint = _GetInputPointForTouchID(-1);
                if(inputPoint != null)
                {
                    m_InputPoints.Remove(inputPoint);
                }
            }
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                // Ended or cancelled touches are dropped; every other phase is processed.
                if (Input.touches[i].phase == TouchPhase.Canceled || Input.touches[i].phase == TouchPhase.Ended)
                {
                    InputPoint point = _GetInputPointForTouchID(Input.touches[i].fingerId);
                    if (point != null)
                    {
                        m_InputPoints.Remove(point);
                    }
                }
                else
                {
                    var ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
					var hit = SingletonMonoBehaviour<RaycastingUtils>.Instance.GetHitOnTarget(SingletonMonoBehaviour<RaycastingUtils>.Instance.FloorCollider.transform, ray, 1);
                    if (hit != null)
                    {
                        Vector3 worldPos = hit.Hit.point;
                        _ProcessPoint(Input.touches[i].fingerId, worldPos, ref magnitudeDelta, ref angleDelta);
                    }
                }
            }
        }

        // Once no points remain, the seed flag is cleared so the next contact reseeds the vector.
        if(m_InputPoints.Count == 0)
        {
            m_InitialVectorSet = false;
            m_CurrentVector = Vector3.zero;
        }
        else
        {
            if(!m_InitialVectorSet)
            {
                m_InitialVectorSet = true;
                // On the seed frame, a new point's previous and current positions are equal, so
                // its deltas are zero and the seed is applied unchanged.
                m_CurrentVector = m_InputPoints[0].current - m_ControlCenter;
            }
            // Because the angle is taken from current to previous around down, the vector turns
            // the same way the fingers turned. Contributions add rather than average: two fingers
            // each moving 0.5 farther out lengthen the vector by 1. A zero vector cannot grow,
            // because its normalized form is zero.
            m_CurrentVector = Quaternion.AngleAxis(angleDelta, Vector3.up) * m_CurrentVector;
            m_CurrentVector += m_CurrentVector.normalized * magnitudeDelta;
        }
    }

    void OnDrawGizmos()
    {
        if(m_InputPoints != null && m_InputPoints.Count > 0 && m_CurrentVector.sqrMagnitude > 0)
        {
            DrawArrow.Gizmo(m_ControlCenter, m_CurrentVector, Color.red, m_CurrentVector.magnitude);
        }
    }
    #endregion 
    /// <summary>
    /// After this, InputActive is false until the next Update adds points from input that is still
    /// held.
    /// </summary>
    public void ResetControlPoint(Vector3 lControlPoint)
    {
        m_ControlCenter     = lControlPoint;
        m_CurrentVector     = Vector3.zero;
        m_InputPoints.Clear();
        m_InitialVectorSet = false;
    }


    private void _ProcessPoint(int lID, Vector3 lCurrentWorldPoint, ref float lMagnitudeDelta, ref float lAngleDelta)
    {
        InputPoint point = _GetInputPointForTouchID(lID);
        if(point == null)
        {
            point                   = new InputPoint();
            point.touchID           = lID;
            point.previous          = lCurrentWorldPoint;
            point.current           = lCurrentWorldPoint;
            // Each point measures from the center that was set when it was created.
            point.controlCenter     = m_ControlCenter;
            m_InputPoints.Add(point);
        }
        
        point.previous  = point.current;
        point.current   = lCurrentWorldPoint;
        Vector3 currentDelta    = point.current - point.controlCenter;
        Vector3 previousDelta   = point.previous - point.controlCenter;
        lMagnitudeDelta         += (currentDelta.magnitude - previousDelta.magnitude);
        lAngleDelta             += _GetSignedAngle(currentDelta, previousDelta, -Vector3.up);

    }

    /// <summary>
    /// Linear search that returns null when no point has the ID.
    /// </summary>
    private InputPoint _GetInputPointForTouchID(int lTouchID)
    {
        for(int i = 0; i < m_InputPoints.Count; ++i)
        {
            if(m_InputPoints[i].touchID == lTouchID)
            {
                return m_InputPoints[i];
            }
        }
        return null;
    }
    #endregion
    #endregion
}
