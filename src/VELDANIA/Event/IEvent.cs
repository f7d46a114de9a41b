using System.Collections.Generic;

namespace VELDANIA.Event
{
    /// <summary>
    /// Listener of EventManager.GetEvents; it is called on a task thread, not the main thread.
    /// </summary>
    public interface IEvent
    {
        void onEventFetched(List<Database.Model.EventModel> events);
    }
}
