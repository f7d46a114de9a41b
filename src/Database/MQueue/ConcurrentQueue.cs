namespace Database.MQueue
{
    /// <summary>
    /// Thread-safe first-in first-out queue, handing Photon events between the network threads
    /// and the main thread. The framework's queue does the work.
    /// </summary>
    public class ConcurrentQueue<T> : System.Collections.Concurrent.ConcurrentQueue<T>
    {
    }
}
