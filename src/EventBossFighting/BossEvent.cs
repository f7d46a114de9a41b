namespace EventBossFighting
{
    /// <summary>
    /// Which boss-fight event runs on a day: the weekday event on Monday, Wednesday and Friday, the
    /// weekend event on Saturday and Sunday, none on Tuesday and Thursday.
    /// </summary>
    public enum BossEvent
    {
        Have_Not_Event,
        Weekdays,
        Weekend
    }
}
