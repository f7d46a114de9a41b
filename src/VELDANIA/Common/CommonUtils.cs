namespace VELDANIA.Common
{
    public static class CommonUtils
    {
        /// <summary>
        /// Level played when the PvP level is not one of the campaign levels; also the default of
        /// StaticVariable.LVL_PVP and PVPManager's fallback.
        /// </summary>
        const int DEFAULT_LEVEL_PVP = 10;

        /// <summary>
        /// A PvP match is played on a campaign level (scene "level{N}", data AllLevel/Level{N}),
        /// 1 to GameConfig.TotalLevelUnlock. Any other number becomes DEFAULT_LEVEL_PVP.
        /// </summary>
        public static int ValidateLevelPvP(int level)
        {
            if (level >= 1 && level <= GameConfig.TotalLevelUnlock)
            {
                return level;
            }
            return DEFAULT_LEVEL_PVP;
        }
    }
}
