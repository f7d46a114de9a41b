// The host's scenes for the other single-player modes: endless, the weekly boss event, the ship trial.
public static partial class Scenes
{
    static bool BuildEndless()
    {
        return false;
    }

    static bool BuildBossEvent()
    {
        return false;
    }

    static bool BuildTrial()
    {
        return false;
    }
}
