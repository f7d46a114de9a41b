/// <summary>
/// The way the current run is played; StaticVariable.playmode holds it.
/// </summary>
public enum PlayMode
{
    CAMPAIGN_NORMAL,
    ENDLESS,
    BOSS_EVENT,
    TRIAL,
    PVP_MODE,
    ARENA,
    ONBOARDING
}
