/*
 * Fetches events from the Firebase Realtime Database and passes the open ones to an IEvent
 * listener. GetEvents reads the whole events node once. On success, extractEventList turns each
 * child into an EventModel, skipping the count entry and any event whose is_open is not 1. On
 * failure the listener gets an empty list.
 */
using Firebase.Database;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace VELDANIA.Event
{
    /// <summary>
    /// Event type codes, plus the is_open value that marks an event as open.
    /// </summary>
    public class EventValue
    {
        public const int EVENT_FIRST_CHARGE = 1;
        public const int EVENT_BOSS_FIGHT = 2;

        public const int EVENT_OPEN = 1;
    }

    public class EventManager
    {
        public static readonly string TAG_EVENT = "production_db/events";

        public static void GetEvents(IEvent listener)
        {
            // The continuation is attached with ContinueWith, so the listener may be called off
            // Unity's main thread.
            FirebaseDatabase.DefaultInstance
            .GetReference(TAG_EVENT)
            .GetValueAsync().ContinueWith(task =>
            {
                // IsCompleted is also true for faulted tasks, so faulted and cancelled tasks are
                // handled first and the listener receives an empty list.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("GetEvents failed: " + task.Exception);
                    if (listener != null)
                    {
                        listener.onEventFetched(new List<Database.Model.EventModel>());
                    }
                }
                else if (task.IsCompleted)
                {
                    extractEventList(task.Result, listener);
                }
            });
        }

        private static void extractEventList(DataSnapshot snapshot, IEvent listener)
        {
            List<Database.Model.EventModel> eventModels = new List<Database.Model.EventModel>();

            IEnumerable<DataSnapshot> events = snapshot.Children;

            foreach (var eventModel in events)
            {
                var key = eventModel.Key;

                // The count child is not an event, so it is skipped.
                if (key.Equals("count"))
                {
                    continue;
                }

                // JsonUtility fills only the fields that match the child's JSON.
                Database.Model.EventModel eventModelInstance = JsonUtility.FromJson<Database.Model.EventModel>(eventModel.GetRawJsonValue());

                if (eventModelInstance.is_open == EventValue.EVENT_OPEN)
                {
                    eventModels.Add(eventModelInstance);
                }
            }

            // With a null listener the parsed list is dropped.
            if (listener != null)
            {
                listener.onEventFetched(eventModels);
            }
        }
    }
}
