/*
 * Stores only an inspector-chosen rank S skill kind; no behaviour is attached here.
 */
using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    public class MainShipSkillRankS : MonoBehaviour
    {
        public enum skillType
        {
            increaseDamage,
            increaseHealth,
            increaseDamageAndHealth,
            decreaseTimeAbilities
        }

        public skillType type;
    }
}
