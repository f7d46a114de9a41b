namespace VELDANIA.Ship.MainShip
{
    /// <summary>
    /// The rank-A skill of a main ship (MainShipSkillRankA.m_skill_rankA). The value is also the
    /// skill's index in SkillMainShipData.A_Skills and in the skill icons.
    /// </summary>
    public enum SkillRankA
    {
        Bullet,
        Laser
    }
}
