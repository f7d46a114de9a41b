/*
 * Lowers a boss gun's health by a percentage read from remote config. The key is chosen by
 * campaign 0, 1 or 2 and by level: 5, 10, 15, 20, 28 and 38 each have their own key, and any other
 * level uses that campaign's default key. A campaign outside 0 to 2 leaves the percentage at 0, so
 * health comes back unchanged.
 */
using UnityEngine;

public class BossUtil
{
    /// <summary>
    /// Takes the unscaled health, the selected level and the campaign index, and returns the
    /// reduced health, or the same value when no reduction applies.
    /// </summary>
    public static int adjustHealthGun(int originalHealth, int selectedLvl, int campaign)
    {
        // Stays 0 when the campaign matches none of the three branches.
        int percentDecrease = 0;
        if(campaign == 0)
        {
            switch (selectedLvl)
            {
                case 5:
                    // The config value is a long; the cast keeps only its low 32 bits if it is out
                    // of int range.
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_5_normal").LongValue;
                    break;
                case 10:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_10_normal").LongValue;
                    break;
                case 15:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_15_normal").LongValue;
                    break;
                case 20:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_20_normal").LongValue;
                    break;
                case 28:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_28_normal").LongValue;
                    break;
                case 38:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_38_normal").LongValue;
                    break;
                default:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_boss_normal_def").LongValue;
                    break;
            }
        }
        else if (campaign == 1)
        {
            // Same level layout as campaign 0, reading the keys with the hard suffix.
            switch (selectedLvl)
            {
                case 5:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_5_hard").LongValue;
                    break;
                case 10:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_10_hard").LongValue;
                    break;
                case 15:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_15_hard").LongValue;
                    break;
                case 20:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_20_hard").LongValue;
                    break;
                case 28:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_28_hard").LongValue;
                    break;
                case 38:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_38_hard").LongValue;
                    break;
                default:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_boss_hard_def").LongValue;
                    break;
            }
        }
        else if (campaign == 2)
        {
            // Same layout again, with the crazy suffix.
            switch (selectedLvl)
            {
                case 5:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_5_crazy").LongValue;
                    break;
                case 10:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_10_crazy").LongValue;
                    break;
                case 15:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_15_crazy").LongValue;
                    break;
                case 20:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_20_crazy").LongValue;
                    break;
                case 28:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_28_crazy").LongValue;
                    break;
                case 38:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_level_38_crazy").LongValue;
                    break;
                default:
                    percentDecrease = (int)RemoteConfigWrapper.Instance.GetValue("decrease_health_percent_boss_crazy_def").LongValue;
                    break;
            }
        }

        // Percentages below 0 or at 100 and above are ignored, so health is never raised by a
        // negative value or cut to zero or less.
        if (percentDecrease >= 0 && percentDecrease < 100)
        {
            // Integer math multiplies before dividing and truncates the result. 1000 at 15 percent
            // gives 1000*85/100 = 850, and 333 at 10 percent gives 29970/100 = 299. originalHealth
            // times (100 - percent) has to fit in an int.
            originalHealth = originalHealth * (100 - percentDecrease)/100;
        }

        return originalHealth;
    }
}
