namespace Assets.Scripts.Database
{
    /// <summary>
    /// Listener of a Room: the host hears that its room was created, a joiner that the host
    /// accepted or removed it.
    /// </summary>
    public interface IRoom
    {
        void onCreatedRoom(Room room);

        void onJoinedRoom(Room room);

        void onBeRemovedRoom(Room room);
    }
}
