namespace UTNotifications
{
    /// <summary>
    /// Thin static entry point that forwards parsing to JSONNode.Parse and returns whatever it
    /// returns.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse (string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
