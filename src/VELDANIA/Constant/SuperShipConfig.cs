/*
 * Declares only integer constants, grouped by the rank letters C, B, A and S and by ship numbers 6
 * to 10, with no state or methods; none of the weapon classes shown beside it reads them.
 */
using UnityEngine;

namespace VELDANIA.Constant
{
    public class SuperShipConfig
    {
        public const int DAMAGE_UNIT_RANK_B = 20;
        public const int DAMAGE_UNIT_RANK_A = 10;
        public const int DAMAGE_UNIT_RANK_S = 5;
        /// <summary>
        /// Base damage climbs by 50 per ship number, from 4100 for 6 to 4300 for 10.
        /// </summary>
        public const int BASE_DAMAGE_SS_6 = 4100;
        public const int BASE_DAMAGE_SS_7 = 4150;
        public const int BASE_DAMAGE_SS_8 = 4200;
        public const int BASE_DAMAGE_SS_9 = 4250;
        public const int BASE_DAMAGE_SS_10 = 4300;
	

        public const int UPGRADE_UNIT_RANK_B_GEMS = 500;
        public const int UPGRADE_UNIT_RANK_A_GEMS = 600;
        public const int UPGRADE_UNIT_RANK_S_GEMS = 800;

        public const int UPGRADE_UNIT_RANK_B_GOLDS = 40000;
        public const int UPGRADE_UNIT_RANK_A_GOLDS = 45000;
        public const int UPGRADE_UNIT_RANK_S_GOLDS = 60000;

        /// <summary>
        /// The amounts add up to the counts below: C's 40 plus 20 each for B, A and S gives 60, 80
        /// and 100, and S's 100 matches MAX_UPGRADE_MAINSHIP.
        /// </summary>
        public const int AMOUNT_UPGRADE_RANK_C = 40;
        public const int AMOUNT_UPGRADE_RANK_B = 20;
        public const int AMOUNT_UPGRADE_RANK_A = 20;
        public const int AMOUNT_UPGRADE_RANK_S = 20;

        public const int MAXPART_UPGRADE_GOLD = 3;

        public const int COUNT_UPGRADE_TO_MAX_RANK_C = 40;
        public const int COUNT_UPGRADE_TO_MAX_RANK_B = 60;
        public const int COUNT_UPGRADE_TO_MAX_RANK_A = 80;
        public const int COUNT_UPGRADE_TO_MAX_RANK_S = 100;

        public const int MAX_UPGRADE_MAINSHIP = 100;
    }
}
