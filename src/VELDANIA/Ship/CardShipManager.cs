/*
 * Saved card counts per main ship in PlayerPrefs, one key per ship index. The main ship screen is
 * refreshed when it exists.
 */
using UnityEngine;

namespace VELDANIA.Ship
{
    public class CardShipManager : MonoBehaviour
    {
        public const string KEY_CARD_MAINSHIP = "cardmainship";
        public static void SetCardMainShip(int index, int totalcard)
        {
            // Adds to the stored count: 3 stored plus 2 gives 5 under "cardmainship4". A missing
            // key counts as 0, and a negative total subtracts.
            PlayerPrefs.SetInt(KEY_CARD_MAINSHIP+index, PlayerPrefs.GetInt(KEY_CARD_MAINSHIP + index)+totalcard);

            if (UIHome.MainShipUI.instance != null)
            {

                UIHome.MainShipUI.instance.SetDataCardShip2UI(index);

            }
        }

        public static int GetCardMainShip(int index)
        {
            return PlayerPrefs.GetInt(KEY_CARD_MAINSHIP + index, 0);
        }
    }
}
