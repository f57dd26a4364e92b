/*
 * Forwards toast and scheduled-notification requests to a Java bridge class through Unity's
 * Android JNI helpers, running each call on the activity's UI thread. On other platforms every
 * call returns without doing anything. The first call captures the current activity and registers
 * it with the bridge before the requested method is posted. Exceptions are caught and logged as
 * warnings.
 */
using System;
using UnityEngine;

public class LocalNotificationSystemAndroid
{
    public LocalNotificationSystemAndroid()
    {

    }

    public void ShowToastNotification(string text, bool durationLong)
    {
        CallActivityFunction("ShowToastNotification", new object[] {text, durationLong});
    }

    public void ScheduleNotification(int ID, int timeFromNowInMins, string body, string title = null, string sound = null)
    {
        // The bridge receives title before body, the reverse of this method's parameter order.
        CallActivityFunction("ScheduleNotification", new object[] { ID, timeFromNowInMins, title, body });
    }

    public void CancelNotification (int ID)
    {
        CallActivityFunction("CancelNotification", new object[] { ID });
    }

    // Android notifications must be returned to the main activity thread
    void CallActivityFunction(string methodName, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
       
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaClass nativeBridge = new AndroidJavaClass("com.localnotifications.AndroidNativeBridge");

            // first time things have been sent
            if (_currentActivity == null)
            {
                _currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

                Debug.LogWarning("Attempting to set main activity for AndroidNative Bridge");

                // Both runnables go to the same UI thread, so SetMainActivity is queued ahead of
                // the first requested call.
                _currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    nativeBridge.CallStatic("SetMainActivity", _currentActivity);
                }));
            }

            Debug.Log("Attempting to call AndroidNativeBridge method: " + methodName + "(have activity? " + (_currentActivity != null) + ")");

            _currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeBridge.CallStatic(methodName, args);
            }));
        }
        catch(Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    /// <summary>
    /// Cached after the first call and reused by every later call.
    /// </summary>
    private AndroidJavaObject _currentActivity;
}
