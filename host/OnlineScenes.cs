// The host's arena scenes (Arena{i}_Level{j}); PvP plays the campaign's level{N} scenes.
public static partial class Scenes
{
    static bool BuildArenaLevel(string name)
    {
        return false;
    }
}
