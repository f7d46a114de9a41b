using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread: the Photon client's worker threads hand received events over
/// with Enqueue, and Update runs what is queued, once a frame. Created on first use and kept
/// across scene loads.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly object _instanceLock = new object();
    private static UnityMainThreadDispatcher _instance = null;

    private readonly Queue<Action> _executionQueue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        lock (_instanceLock)
        {
            if (_instance == null)
            {
                GameObject dispatcherObject = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(dispatcherObject);
                _instance = dispatcherObject.AddComponent<UnityMainThreadDispatcher>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// May be called from any thread.
    /// </summary>
    public void Enqueue(Action action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(action);
        }
    }

    /// <summary>
    /// Runs the action on the main thread after the given seconds of game time.
    /// </summary>
    public void DelayAction(float delay, Action action)
    {
        Enqueue(() =>
        {
            StartCoroutine(DoDelayAction(delay, action));
        });
    }

    private IEnumerator DoDelayAction(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// The actions run outside the lock: a worker thread enqueues while holding PhotonClient's own
    /// queue lock, and the actions themselves send through PhotonClient, which takes that lock.
    /// </summary>
    private void Update()
    {
        Action[] actions;
        lock (_executionQueue)
        {
            actions = _executionQueue.ToArray();
            _executionQueue.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
