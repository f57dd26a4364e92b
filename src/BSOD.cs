/*
 * A MonoBehaviour holding border, font and message fields; its static Initialise has an empty
 * body.
 */
using System;
using UnityEngine;

internal class BSOD : MonoBehaviour
{
    const float sk_Border = 20.0f;
    static readonly string[] sk_FontNames = new string[] { "Lucida Console" };
    string m_Message;
    string m_StackTrace;

    public static void Initialise()
    {
    }
}
