using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

/**
 * Centralised collection of debug watch messages. Messages added during a frame are
 * discarded once per frame, while persistant messages are kept by their unique id.
 * */
public class DebugWatch : SingletonMonoBehaviour<DebugWatch>
{
    /// <summary>
    /// Watches and traces are accepted when the caller's user matches this string, or when the
    /// caller gives a null or empty user.
    /// </summary>
    private string _userString = null;
    // since it's possible for users to call it multiple times from one frame,
    // it's simplest to create a list that just throws away its contents once per frame
    private List<string> messageList;
    private Dictionary<int, string> persistantMessageList;
    /// <summary>
    /// Frame of the last AddWatch call; -1 guarantees the first call clears the list.
    /// </summary>
    int frameLast = -1;

    public DebugWatch() { }

    /// <summary>
    /// Called on idle time before first frame of game update.
    /// </summary>
    [Conditional("CHEATS")]
    public void Start()
    {
        messageList = new List<string>();
        persistantMessageList = new Dictionary<int, string>();
        _userString = null;

        if (_userString != null)
        {
            UnityEngine.Debug.Log("Found debug user string " + _userString);
        }
    }

    /// <summary>
    /// Called once per frame, before rendering.
    /// </summary>
    [Conditional("CHEATS")]
    void Update()
    {
        // remove list message, so as not to bloat display. since message
        // adding only occurs if user is correct, this operation applies only
        // to firing user.
        messageList.Clear();
    }

    /// <summary>
    /// All rendering code should occur in OnGUI.
    /// </summary>
    [Conditional("CHEATS")]
    public void OnGUI()
    {
        float y = 0;

        for (int i = 0; i < messageList.Count; i++)
        {
            // Each message takes a 25-pixel row, persistent ones stacked after the per-frame ones;
            // with 2 and 3 messages the last row starts at y = 100.
            y += 25;
        }

        foreach (KeyValuePair<int, string> message in persistantMessageList)
        {
            y += 25;
        }
    }

    [Conditional("CHEATS")]
    void DrawOutline(Rect position, string text, Color mainColor, Color outColor)
    {
        // The text is drawn four times in the outline colour, shifted one pixel left, right, up
        // and down, then once in the main colour at the original spot, so it stays readable on any
        // background.
        GUIStyle style = new GUIStyle() { normal = { textColor = outColor }, fontSize = 15 };

        position.x--;
        GUI.Label(position, text, style);

        position.x += 2;
        GUI.Label(position, text, style);

        // Each pair of moves returns the axis to its starting value, so the final label lands on
        // the original position.
        position.x--;

        position.y--;
        GUI.Label(position, text, style);

        position.y += 2;
        GUI.Label(position, text, style);

        position.y--;
        style.normal.textColor = mainColor;
        GUI.Label(position, text, style);
    }

    /// <summary>
    /// Adds the watch.
    /// </summary>
    /// <param name='message'>
    /// Message.
    /// </param>
    [Conditional("CHEATS")]
    public void AddWatch(string user, string message)
    {
        if (user == _userString || string.IsNullOrEmpty(user))
        {
            // Clearing on the first call of a new frame drops the previous frame's messages even
            // if Update has not run yet, while several calls in one frame all accumulate.
            if (frameLast != Time.frameCount)
            {
                frameLast = Time.frameCount;
                messageList.Clear();
            }

            messageList.Add(message);
        }
    }

    /// <summary>
    /// Adds persistant watch.
    /// </summary>
    /// <param name="uniqueID"></param>
    /// <param name="user"></param>
    /// <param name="message"></param>
    [Conditional("CHEATS")]
    public void AddPersistantWatch(int uniqueID, string user, string message)
    {
        if (user == _userString || string.IsNullOrEmpty(user))
        {
            // Reusing an id replaces its message, so each id shows at most one line.
            if (persistantMessageList.ContainsKey(uniqueID))
            {
                persistantMessageList[uniqueID] = message;
            }
            else
            {
                persistantMessageList.Add(uniqueID, message);
            }
        }
    }

    /// <summary>
    /// Trace the specified user and message.
    /// </summary>
    /// <param name='user'>
    /// User.
    /// </param>
    /// <param name='message'>
    /// Message.
    /// </param>
    [Conditional("CHEATS")]
    public void Trace(string user, string message)
    {
        if (user == _userString || string.IsNullOrEmpty(user))
        {
            // The format reorders its arguments: output is [user:time] message.
            UnityEngine.Debug.Log(
                    string.Format("[{0}:{2}] {1}", user, message, Time.time));
        }
    }

    /// <summary>
    /// Handles instantiation of debug object in scene, which will take care
    /// of the GUI.
    /// </summary>
    [Conditional("CHEATS")]
    public static void SpawnInstance()
    {
        // Needs a prefab named DebugWatch under a Resources folder.
        UnityEngine.Object.Instantiate(Resources.Load("DebugWatch"));
    }
}
