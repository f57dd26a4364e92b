/*
 * Replays recorded bot simulation traces from BotSimulation.TraceSets in a separate Unity debug
 * view and pauses scaled game time while it is enabled. The Start coroutine builds a camera, label
 * and playback coroutine, then refreshes the trace labels every frame until Exit is called. UI
 * callbacks change the selected trace set, trace and display modes, and the playback reads those
 * selections afresh on each step. Temporary scene objects are tracked in a stack of scopes:
 * PushGameObjects opens a scope, NewGameObject records new objects in the top scope, and
 * PopGameObjects destroys them. Reads of the shared trace list take a lock on
 * BotSimulation.TraceSets.
 */
using BriviRix.FixedMath;
using BriviRix.FixedMath.UnityExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BriviRix
{
    public class BotDebugger : MonoBehaviour
    {
        public enum DisplayMode
        {
            Interpolate,
            Trace
        }

        public enum MainWindowMode
        {
            Normal,
            HideGame,
            ScoreInfo,
            EditScores
        }

        public RectTransform InfoBox;
        public RectTransform InfoContent;
        public RectTransform EditScores;
        public RectTransform EditScoresContent;
        public Text TraceSetText;
        public Text TraceText;

        /// <summary>
        /// Each list holds the objects created since the matching PushGameObjects call. Peek and
        /// Pop throw on an empty stack, so a scope must be open before any NewGameObject call.
        /// </summary>
        private Stack<List<GameObject>> m_GameObjects = new Stack<List<GameObject>>();
        private Camera m_Camera;
        private bool m_CloseDebugger = false;
        private int m_SelectedTrace = 0;
        private int m_SelectedTraceSet = 0;
        private DisplayMode m_DisplayMode = DisplayMode.Interpolate;
        private MainWindowMode m_MainWindowMode = MainWindowMode.Normal;

        public void NextTrace()
        {
            // With 5 traces the upper bound is 4, so repeated calls stop at index 4. With no set
            // selected the bound is 0.
            m_SelectedTrace = Mathf.Clamp(m_SelectedTrace + 1, 0, SelectedTraceSet != null ? SelectedTraceSet.Traces.Count - 1 : 0);
        }

        public void PreviousTrace()
        {
            m_SelectedTrace = Mathf.Clamp(m_SelectedTrace - 1, 0, SelectedTraceSet != null ? SelectedTraceSet.Traces.Count - 1 : 0);
        }

        public void NextTraceSet()
        {
            // The trace index is reset to 0 because the old index refers to a trace in the
            // previously selected set.
            m_SelectedTraceSet = Mathf.Clamp(m_SelectedTraceSet + 1, 0, BotSimulation.TraceSets.Count - 1);
            m_SelectedTrace = 0;
        }

        public void PreviousTraceSet()
        {
            m_SelectedTraceSet = Mathf.Clamp(m_SelectedTraceSet - 1, 0, BotSimulation.TraceSets.Count - 1);
            m_SelectedTrace = 0;
        }

        /// <summary>
        /// The int is cast directly, so callers must pass 0 for Interpolate and 1 for Trace.
        /// </summary>
        public void DisplayModeChanged(int lDisplayMode)
        {
            m_DisplayMode = (DisplayMode)lDisplayMode;
        }

        /// <summary>
        /// The camera and both panels are reset to the Normal state first, so that each case below
        /// only has to apply its own change.
        /// </summary>
        public void MainWindowModeChanged(int lWindowMode)
        {
            m_MainWindowMode = (MainWindowMode)lWindowMode;

            m_Camera.clearFlags = CameraClearFlags.Depth;
            ShowInfoBox = false;
            ShowEditScoresBox = false;

            switch (m_MainWindowMode)
            {
                case MainWindowMode.Normal:
                    break;

                case MainWindowMode.HideGame:
                    // A solid-colour clear fills the view with the background colour set in Start
                    // before the Debug layer is drawn, which covers the image drawn by lower-depth
                    // cameras.
                    m_Camera.clearFlags = CameraClearFlags.SolidColor;
                    break;

                case MainWindowMode.ScoreInfo:
                    ShowInfoBox = true;
                    break;

                case MainWindowMode.EditScores:
                    ShowEditScoresBox = true;
                    RefreshEditScoresScreen();
                    break;
            }
        }

        /// <summary>
        /// The Start loop sees this flag on its next frame and destroys the debugger.
        /// </summary>
        public void Exit()
        {
            m_CloseDebugger = true;
        }

        /// <summary>
        /// Traces are ranked by the score of their last frame, highest first, so index 0 is the
        /// best trace. The list is re-sorted on every access, and every trace must have at least
        /// one frame for Last to succeed. An out-of-range index returns null. The nested lock taken
        /// by SelectedTraceSet is allowed because a C# lock can be re-entered by the thread that
        /// holds it.
        /// </summary>
        BotSimulation.Trace SelectedTrace
        {
            get
            {
                lock (BotSimulation.TraceSets)
                {
                    return
                        SelectedTraceSet != null && 0 <= m_SelectedTrace && m_SelectedTrace < SelectedTraceSet.Traces.Count ?
                        SelectedTraceSet.Traces.OrderByDescending(lTrace => lTrace.Frames.Last().Score).ElementAt(m_SelectedTrace) :
                        null;
                }
            }
        }

        /// <summary>
        /// Returns null when the index is out of range, including when the list is empty.
        /// </summary>
        BotSimulation.TraceSet SelectedTraceSet
        {
            get
            {
                lock (BotSimulation.TraceSets)
                {
                    return
                        0 <= m_SelectedTraceSet && m_SelectedTraceSet < BotSimulation.TraceSets.Count ?
                        BotSimulation.TraceSets[m_SelectedTraceSet] :
                        null;
                }
            }
        }

        bool ShowInfoBox
        {
            get { return InfoBox.gameObject.activeSelf; }
            set { InfoBox.gameObject.SetActive(value); }
        }

        bool ShowEditScoresBox
        {
            get { return EditScores.gameObject.activeSelf; }
            set { EditScores.gameObject.SetActive(value); }
        }

        /// <summary>
        /// The position is shown 1-based. For example, index 0 of 3 traces shows "( 1 / 3 )".
        /// </summary>
        void UpdateTraceText()
        {
            if (SelectedTrace != null)
            {
                TraceText.text = string.Format(
                    "Score: {0} ( {1} / {2} )",
                    SelectedTrace.Frames.Last().Score,
                    m_SelectedTrace + 1,
                    SelectedTraceSet.Traces.Count);
            }
            else
            {
                TraceText.text = "No trace available";
            }
        }

        void UpdateTraceSetText()
        {
            if (SelectedTraceSet != null)
            {
                TraceSetText.text = string.Format(
                    "{0} ( {1} / {2} )",
                    SelectedTraceSet.Name,
                    m_SelectedTraceSet + 1,
                    BotSimulation.TraceSets.Count);
            }
            else
            {
                TraceSetText.text = "No trace set available";
            }
        }

        /// <summary>
        /// The newest trace set, which is the last one in the list, is selected on start.
        /// </summary>
        IEnumerator Start()
        {
            ShowInfoBox = false;
            lock (BotSimulation.TraceSets)
            {
                if (BotSimulation.TraceSets.Count > 0)
                {
                    m_SelectedTraceSet = BotSimulation.TraceSets.Count - 1;
                }
            }

            var lDebugger = this.gameObject;

            // This scope is never popped. The camera, event system and label created here last
            // until this object is destroyed, and they go with it because NewGameObject parents
            // them to this transform.
            PushGameObjects();
            {
                {
                    // The camera copies the main camera's pose and field of view so that the debug
                    // objects line up with the game view. It renders only the Debug layer, and its
                    // Depth clear keeps the game image visible underneath.
                    m_Camera = NewGameObject("Camera").AddComponent<Camera>();
                    m_Camera.transform.position = Camera.main.transform.position;
                    m_Camera.transform.rotation = Camera.main.transform.rotation;
                    m_Camera.fieldOfView = Camera.main.fieldOfView;
                    m_Camera.cullingMask = LayerMask.GetMask("Debug");
                    m_Camera.clearFlags = CameraClearFlags.Depth;
                    m_Camera.backgroundColor = new Color(0.4f, 0.8f, 0.3f);
                    m_Camera.depth = 2;
                }

                // An EventSystem is created only when none exists, so that the debugger's UI can
                // receive input.
                if (EventSystem.current == null)
                {
                    var lEventSystem = NewGameObject("EventSystem").AddComponent<EventSystem>();
                    lEventSystem.gameObject.AddComponent<StandaloneInputModule>();
                }

                {
                    // When the match camera is flipped, the label is rotated and placed on the
                    // opposite side so it still reads correctly.
                    var lMatchCam = SingletonMonoBehaviour<CameraController>.Instance.CurrentBehaviour as CameraBehaviour_MatchCam;
                    var lFlipped = lMatchCam != null && lMatchCam.IsFlipped;

                    var lTextMesh = NewGameObject("TextMesh").AddComponent<TextMesh>();
                    lTextMesh.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                    lTextMesh.fontSize = 32;
                    lTextMesh.transform.localEulerAngles = new Vector3(90.0f, lFlipped ? -90.0f : 90.0f, 0.0f);
                    lTextMesh.transform.localPosition = new Vector3(lFlipped ? -20.0f : 20.0f, 0.0f, 0.0f);
                    lTextMesh.alignment = TextAlignment.Left;
                    lTextMesh.anchor = TextAnchor.LowerCenter;

                    // Playback runs as a separate coroutine, alongside the label loop below.
                    StartCoroutine(Visualise(lTextMesh));
                }

                // A null yield waits one rendered frame, so the labels keep updating even though
                // the time scale is 0.
                while (m_CloseDebugger == false)
                {
                    UpdateTraceText();
                    UpdateTraceSetText();
                    yield return null;
                }
            }

            // Destroying the object also disables it, which runs OnDisable and restores the time
            // scale.
            Destroy(this.gameObject);
        }

        void OnEnable()
        {
            // Scaled time stops while the debugger is enabled. Playback therefore uses unscaled
            // time and realtime waits.
            Time.timeScale = 0.0f;
        }

        void OnDisable()
        {
            Time.timeScale = 1.0f;
        }

        void RefreshEditScoresScreen()
        {
            // Destroy only takes effect at the end of the frame. Each child is detached first so
            // that childCount drops and the loop can finish.
            for (; EditScoresContent.childCount > 0;)
            {
                var lChild = EditScoresContent.GetChild(0);
                lChild.SetParent(null);
                Destroy(lChild.gameObject);
            }

            // One row is built for each ShotScores entry: the key as a label and the value in an
            // editable field.
            if (SelectedTrace != null)
            {
                foreach (var lShotScore in BotSimulation.ShotScores)
                {
                    // Passing false keeps the rows out of the scope lists, so they are removed
                    // only by the next refresh.
                    GameObject lHorizontal = NewGameObject("Horizontal", false);
                    HorizontalLayoutGroup lHorizontalComponent = lHorizontal.AddComponent<HorizontalLayoutGroup>();
                    lHorizontal.transform.SetParent(EditScoresContent);
                    lHorizontalComponent.childForceExpandWidth = true;

                    {
                        var lText = NewGameObject("Text", false).AddComponent<Text>();
                        lText.transform.SetParent(lHorizontal.transform);
                        lText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                        lText.fontSize = 18;
                        lText.horizontalOverflow = HorizontalWrapMode.Wrap;
                        lText.verticalOverflow = VerticalWrapMode.Overflow;
                        lText.resizeTextForBestFit = false;
                        lText.text = lShotScore.Key;
                    }

                    {
                        var lScore = NewGameObject("ScoreValue", false);
                        lScore.transform.SetParent(lHorizontal.transform);

                        Text lText = lScore.AddComponent<Text>();
                        lText.transform.SetParent(lScore.transform);
                        lText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                        lText.fontSize = 18;
                        lText.horizontalOverflow = HorizontalWrapMode.Overflow;
                        lText.verticalOverflow = VerticalWrapMode.Overflow;
                        lText.alignment = TextAnchor.UpperRight;

                        InputField lInput = lScore.AddComponent<InputField>();
                        lInput.transform.SetParent(lScore.transform);
                        lInput.text = lShotScore.Value.ToString();
                        lInput.textComponent = lText;

                        // Input that does not parse as an integer is ignored, and the stored score
                        // stays unchanged. A valid value is written back and ShotThink is called
                        // with the player of the set selected at edit time, not at build time.
                        lInput.onEndEdit.AddListener(lValue =>
                        {
                            int lFind;
                            if (int.TryParse(lValue, out lFind))
                            {
                                BotSimulation.ShotScores[lShotScore.Key] = lFind;
                                BotSimulation.BotSimulationObject.ShotThink("Rescored Shot", BotSimulation.SimulationObject, SelectedTraceSet.PlayerId);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Each pass rebuilds the message list for the selected trace and then runs one full
        /// playback before looping again.
        /// </summary>
        IEnumerator Visualise(TextMesh lTextMesh)
        {
            for (; ; )
            {
                for (; InfoContent.childCount > 0;)
                {
                    var lChild = InfoContent.GetChild(0);
                    lChild.SetParent(null);
                    Destroy(lChild.gameObject);
                }

                if (SelectedTrace != null)
                {
                    foreach (var lMessage in SelectedTrace.Messages)
                    {
                        var lText = NewGameObject("Text").AddComponent<Text>();
                        lText.transform.SetParent(InfoContent);
                        lText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                        lText.fontSize = 18;
                        lText.horizontalOverflow = HorizontalWrapMode.Overflow;
                        lText.verticalOverflow = VerticalWrapMode.Overflow;
                        lText.text = lMessage.Value;
                    }
                }

                // The display mode is read once per pass, so a mode change takes effect after the
                // current playback ends.
                switch (m_DisplayMode)
                {
                    case DisplayMode.Interpolate:
                        yield return Interpolate(lTextMesh);
                        break;

                    case DisplayMode.Trace:
                        yield return Trace(lTextMesh);
                        break;
                }
            }
        }

        /// <summary>
        /// lTime is a fractional frame index. Playback ends at the last frame, or as soon as a
        /// different trace is selected.
        /// </summary>
        IEnumerator Interpolate(TextMesh lTextMesh)
        {
            var lTrace = SelectedTrace;
            if (lTrace == null) { yield break; }

            var lTime = 0.0f;
            while (lTime < lTrace.Frames.Count - 1 && lTrace == SelectedTrace)
            {
                PushGameObjects();
                {
                    // For example, lTime 2.3 blends frames 2 and 3 with fraction 0.3. At a whole
                    // number such as 2.0, both frames are frame 2 and the fraction is 0.
                    var lFrameA = lTrace.Frames[Mathf.FloorToInt(lTime)];
                    var lFrameB = lTrace.Frames[Mathf.CeilToInt(lTime)];
                    var lFraction = Mathf.Repeat(lTime, 1.0f);
                    var lScore = CreateFrame(lTrace.Shot.PuckId, lFrameA, lFrameB, lFraction);
                    lTextMesh.text = string.Format("<b>Score:</b> {0}", lScore);
                }

                // The index advances 10 frames per real second, so a 21-frame trace takes about 2
                // seconds.
                lTime += 10.0f * Time.unscaledDeltaTime;
                yield return null;

                // The objects for this step are shown for one frame and then destroyed before the
                // next step builds its own.
                PopGameObjects();
            }
        }

        /// <summary>
        /// A single scope spans the whole playback, so each frame's ball and pucks stay on screen
        /// and build up the path. Everything is destroyed together when playback ends or the
        /// selection changes.
        /// </summary>
        IEnumerator Trace(TextMesh lTextMesh)
        {
            var lTrace = SelectedTrace;
            if (lTrace == null) { yield break; }

            PushGameObjects();
            {
                int lFrameIndex = 0;
                while (lFrameIndex < lTrace.Frames.Count && lTrace == SelectedTrace)
                {
                    var lFrame = lTrace.Frames[lFrameIndex];
                    var lScore = CreateFrame(lTrace.Shot.PuckId, lFrame, lFrame, 0.0f);
                    lTextMesh.text = string.Format("<b>Score:</b> {0}", lScore);

                    // Each frame waits 0.1 real seconds, so a 30-frame trace takes about 3
                    // seconds.
                    yield return new WaitForSecondsRealtime(0.1f);
                    ++lFrameIndex;
                }
            }
            PopGameObjects();
        }

        /// <summary>
        /// Builds a ball and pucks blended between two frames and returns their mean score, which
        /// does not depend on lFraction. Scores 10 and 15 give 12.5, and Mathf.RoundToInt rounds
        /// that to the even value, 12.
        /// </summary>
        int CreateFrame(int lShotPuckId, BotSimulation.Trace.Frame lFrameA, BotSimulation.Trace.Frame lFrameB, float lFraction)
        {
            {
                var lBall = NewBall("Ball");
                lBall.transform.position = Vector3.Lerp(lFrameA.Ball.Position.ToWorldSpaceVector3(), lFrameB.Ball.Position.ToWorldSpaceVector3(), lFraction);
                // The marker sphere is scaled by 2 in NewBall. Since Unity's sphere primitive is 1
                // unit across, the drawn radius equals Ball.Radius.
                lBall.transform.localScale = Vector3.Lerp((lFrameA.Ball.Radius * FpVector3.one).Vector3(), (lFrameB.Ball.Radius * FpVector3.one).Vector3(), lFraction);
            }

            foreach (var lPuckDataA in lFrameA.Pucks)
            {
                // Pucks are matched by PuckId. A puck that is missing from frame B is not drawn.
                var lPuckDataB = lFrameB.Pucks.Where(lPuckData => lPuckData.PuckId == lPuckDataA.PuckId).FirstOrDefault();
                if (lPuckDataB != null)
                {
                    // Player 0 is drawn in blue and every other player in red. Pucks other than
                    // the shot puck are darkened halfway toward black.
                    var lPuckColor = lPuckDataA.PlayerId == 0 ? Color.blue : Color.red;
                    var lColor = lPuckDataA.PuckId == lShotPuckId ? lPuckColor : Color.Lerp(lPuckColor, Color.black, 0.5f);
                    var lPuck = NewPuck(string.Format("Puck {0}", lPuckDataA.PuckId), lColor);
                    lPuck.transform.position = Vector3.Lerp(lPuckDataA.Position.ToWorldSpaceVector3(), lPuckDataB.Position.ToWorldSpaceVector3(), lFraction);
                    lPuck.transform.localScale = Vector3.Lerp((lPuckDataA.Radius * FpVector3.one).Vector3(), (lPuckDataB.Radius * FpVector3.one).Vector3(), lFraction);
                }
            }

            return Mathf.RoundToInt((lFrameA.Score + lFrameB.Score) / 2.0f);
        }

        #region Utility Functions
        void PushGameObjects()
        {
            var lList = new List<GameObject>();
            m_GameObjects.Push(lList);
        }

        /// <summary>
        /// Destroys every object recorded in the top scope. Each call must pair with an earlier
        /// PushGameObjects.
        /// </summary>
        void PopGameObjects()
        {
            var lList = m_GameObjects.Pop();
            foreach (var lGameObject in lList)
            {
                Destroy(lGameObject);
            }
        }

        /// <summary>
        /// Objects are placed on the Debug layer so the debugger's camera renders them. Unless
        /// lDestroyEachFrame is false, the object is also recorded in the current top scope.
        /// </summary>
        GameObject NewGameObject(string lName, bool lDestroyEachFrame = true)
        {
            var lGameObject = new GameObject(lName);
            lGameObject.layer = LayerMask.NameToLayer("Debug");
            lGameObject.transform.SetParent(this.transform);

            if (lDestroyEachFrame && m_GameObjects.Peek() != null)
            {
                m_GameObjects.Peek().Add(lGameObject);
            }

            return lGameObject;
        }

        GameObject NewBall(string lName)
        {
            var lBall = NewGameObject(lName);

            var lMarkerGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            lMarkerGameObject.transform.SetParent(lBall.transform);
            // A new primitive starts on Unity's default layer, so it copies the parent's Debug
            // layer to be seen by the debug camera.
            lMarkerGameObject.layer = lMarkerGameObject.transform.parent.gameObject.layer;
            lMarkerGameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

            return lBall;
        }

        GameObject NewPuck(string lName, Color lColor)
        {
            var lPuck = NewGameObject(lName);

            var lMarkerGameObject = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            lMarkerGameObject.transform.SetParent(lPuck.transform);
            lMarkerGameObject.layer = lMarkerGameObject.transform.parent.gameObject.layer;
            // Unity's cylinder primitive is 1 unit across and 2 units tall. This scale makes the
            // marker a flat disc, 2 units across at unit parent scale.
            lMarkerGameObject.transform.localScale = new Vector3(2.0f, 0.2f, 2.0f);
            var lMeshRenderer = lMarkerGameObject.GetComponent<MeshRenderer>();
            // Reading renderer.material gives this renderer its own material instance, so the
            // colour applies only to this puck.
            lMeshRenderer.material.color = lColor;

            return lPuck;
        }
        #endregion Utility Functions
    }
}
