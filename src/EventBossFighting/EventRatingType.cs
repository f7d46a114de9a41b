namespace EventBossFighting
{
    /// <summary>
    /// The rating of a boss-event fight, compared with EvBossData's RewardId: LOST when the boss's
    /// health was used up, then BRONZE up to 20 % left, SILVER up to 50 %, GOLD below 80 %. With 80 %
    /// or more left, RewardId is 0 and there is no rating.
    /// </summary>
    public enum EventRatingType
    {
        LOST = 1,
        BRONZE = 2,
        SILVER = 3,
        GOLD = 4
    }
}
