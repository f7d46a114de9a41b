/// <summary>
/// Leaderboard column the VELDANIA server sorts or ranks by; RestfulClientTopPlayer turns each into
/// the column name in the request path.
/// </summary>
public enum TopPlayerColumns
{
    PLAYER_ID,
    PLAYER_NAME,
    SCORE_CAMPAIGN,
    STAR_CAMPAIGN,
    GOLDS,
    GEMS,
    UPDATE_TIME,
    CREATED_TIME,
    PVP_RANK
}
