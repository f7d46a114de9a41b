using UnityEngine;

namespace VELDANIA
{
    /// <summary>
    /// The sprites the screens pick by id: avatars, ships, ship cards, skills and support items.
    /// </summary>
    public class SpriteVELDANIAManager : MonoBehaviour
    {
        public static SpriteVELDANIAManager instance;

        public Sprite[] spriteAvatar;
        public Sprite[] spriteMainShip;
        public Sprite[] spriteTinyShip;
        public Sprite[] spriteCardMainShip;
        public Sprite[] spriteSkillRankAInGame;
        public Sprite[] spriteSupportItem;
        public Sprite spriteGem;
        public Sprite spriteGold;

        void Awake()
        {
            instance = this;
        }
    }
}
