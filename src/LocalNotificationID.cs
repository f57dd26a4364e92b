/*
 * Wraps a string notification key and derives an integer ID from its hash; the publishers pass
 * that integer to the platform. Equality and hashing use only the integer, so two strings with
 * colliding hashes compare equal. Both fields are serialized to JSON.
 */
using Newtonsoft.Json;
using System;

[JsonObject]
public sealed class LocalNotificationID : IEquatable<LocalNotificationID>
{
    #region Properties

    public string StringID
    {
        get
        {
            return m_StringID;
        }
    }

    public int IntegerID
    {
        get
        {
            return m_IntegerID;
        }
    }

    #endregion

    #region Construction

    [JsonConstructor]
    public LocalNotificationID(string stringID)
    {
        m_StringID      = stringID;
        // A null stringID throws here.
        m_IntegerID     = m_StringID.GetHashCode();
    }

    #endregion
    
    public bool Equals(LocalNotificationID other)
    {
        return m_IntegerID == other.IntegerID;
    }

    public override int GetHashCode()
    {
        return m_IntegerID;
    }

    #region Members

    [JsonProperty]
    private string m_StringID;

    [JsonProperty]
    private int m_IntegerID;

    #endregion
}
