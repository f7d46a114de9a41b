namespace Boss4.Manager
{
    /// <summary>
    /// A boss or one of its weapon parts, as its controller and its health manager drive it: the
    /// controller starts and stops its fire, and the part's Boss4/5/6_HealthManager, with which it
    /// registers itself, stops its fire or destroys it when its health runs out.
    /// </summary>
    public interface IBoss4
    {
        void OnFire();
        void OnStopFire();
        void OnDestroyWeapon();
    }
}
