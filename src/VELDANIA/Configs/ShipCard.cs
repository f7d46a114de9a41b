/*
 * Constant card settings per ship type, each pairing a unit value with a maximum card count. Hawk,
 * tanker and kame each have their own unit, from 1200 to 2400.
 */
namespace VELDANIA.Configs
{
    public class ShipCard
    {
        /// <summary>
        /// The captain and phoenix caps sit beside this shared unit of 1000.
        /// </summary>
        public const int SHIP_CARD_UNIT = 1000;
        public const int MAX_CARD_CAPTAIN = 80;
        public const int MAX_CARD_PHOENIX = 100;
        #region config ship type hawk
        public const int SHIP_CARD_UNIT_HAWK = 1200;
        public const int MAX_CARD_HAWK = 150;
        #endregion

        #region config ship type tanker
        public const int SHIP_CARD_UNIT_TANKER = 2000;
        public const int MAX_CARD_TANKER = 200;
        #endregion

        #region config ship type kame
        public const int SHIP_CARD_UNIT_KAME = 2400;
        public const int MAX_CARD_KAME = 250;
        #endregion
    }
}
