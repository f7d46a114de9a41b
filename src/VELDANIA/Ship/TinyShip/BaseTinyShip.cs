/*
 * Tiny-ship base that publishes the most recently enabled tiny ship as instance, which the
 * tiny-ship bullets read for damage. Its base damage comes from XML data for the saved upgrade
 * level.
 */
using DataXMl;
using UnityEngine;

namespace VELDANIA.Ship.TinyShip
{
    public class BaseTinyShip : BaseShip
    {
        public static BaseTinyShip instance;

        protected override void OnEnable()
        {
            base.OnEnable();
            instance = this;
        }

        protected override void getDataXml()
        {
            TinyShipData newdata = XMLManager.GetInstance().LoadDataTinyShip(index);
            // PlayerPrefs.GetInt returns 0 for a missing key, so a ship with no saved level uses
            // upgrade 0.
            int _curentShipUpgrade = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + index.ToString());
            baseDamageShip = newdata.upgrades[_curentShipUpgrade].Damage;
            // Onboarding always uses level 1's damage, whatever level is saved.
            if (StaticVariable.playmode == PlayMode.ONBOARDING)
            {
                baseDamageShip = newdata.upgrades[1].Damage;
            }
        }

    }
}
