namespace VELDANIA.UIHome
{
    /// <summary>
    /// The tiny ships' side of the ship screens' base, through which a reward unlocks a tiny ship
    /// (BlackFridayEvent). The level under "StatusUpgradeTiniShip" + index is 0 for a locked ship;
    /// the tiny ship tab itself, with its upgrades and trials, is TiniShipManager.
    /// </summary>
    public class TinyShipUI : BaseShipUI
    {
        public static TinyShipUI instance;

        private void Awake()
        {
            instance = this;
            key_pref_upgrade = "StatusUpgradeTiniShip";
        }
    }
}
