/// <summary>
/// Names of the sounds AudioManager plays; a name is also the clip's path under Sounds/.
/// Those starting with "bg" are the music tracks.
/// </summary>
public static class AudioConfig
{
    public const string bgHome = "bgHome";
    public const string bglevel1_5 = "bglevel1_5";
    public const string bglevel6_10 = "bglevel6_10";
    public const string bglevel11_15 = "bglevel11_15";
    public const string bglevel16_20 = "bglevel16_20";
    public const string bglevel21_28 = "bglevel21_28";

    public const string fire_effect = "fire_effect";
    public const string smallbullet = "smallbullet";
    public const string missile = "missile";
    public const string electric = "electric";
    public const string laseractive = "laseractive";
    public const string smallexplosion = "smallexplosion";
    public const string mediumexplosion = "mediumexplosion";
    public const string GemEffect = "GemEffect";
    public const string GoldEffect = "GoldEffect";
    public const string UpgradeEffect = "UpgradeEffect";
    public const string VictorySfx = "VictorySfx";
    public const string LoseSfx = "LoseSfx";

    public const string speak_getready = "speak_getready";
    public const string speak_gameover = "speak_gameover";
    public const string speak_levelcomplete = "speak_levelcomplete";
}
