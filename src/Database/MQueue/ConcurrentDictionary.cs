namespace Database.MQueue
{
    /// <summary>
    /// Thread-safe dictionary (the players of a room, filled from database callbacks on other
    /// threads). The framework's dictionary does the work.
    /// </summary>
    public class ConcurrentDictionary<TKey, TValue> : System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>
    {
    }
}
