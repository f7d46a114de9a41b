/*
 * Keeps scene references to badge objects and registers itself as a static instance; half a second
 * after starting, it shows a dialog when one static power flag is set and the other is clear.
 */
using System.Collections;
using UnityEngine;

public class Notify : MonoBehaviour
{
    public GameObject notify_Daily;
    public GameObject notify_Spin;
    public GameObject notify_OnlineReward;
    public GameObject notify_LuckyBox;
    public GameObject notify_Archievement;
    public GameObject notify_ShipUpgrade;
    //Tab
    public GameObject notify_tab_Archievement;
    public GameObject notify_tab_Dailyquest;
    public GameObject notify_tab_Mainship;
    public GameObject notify_tab_Tinyship;
    // Shop
    public GameObject notify_Shop;
    public GameObject notify_tab_pack;
    /// <summary>
    /// Reassigned in every Awake, so it refers to the most recently awakened Notify.
    /// </summary>
    public static Notify instance;
    [SerializeField] GameObject DialogNotEnoughPower;
    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        if(StaticVariable.bNotEnoughPower && !StaticVariable.showNotEnoughPower)
        {
            DialogNotEnoughPower.SetActive(true);
        }
    }
    
}
