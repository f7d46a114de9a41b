using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The magic box screen: the common and epic boxes the player holds ("commonbox", "epicbox").
/// Whoever gives boxes (daily quest meter, Black Friday combo) resets the box to the new stock.
/// </summary>
public class LuckyBox : MonoBehaviour
{
    public static LuckyBox instance;
    public Text txt_totalCommonbox, txt_totalEpicbox;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ResetCommonbox();
        ResetEpicBox();
    }

    public void ResetCommonbox()
    {
        txt_totalCommonbox.SetString(PlayerPrefs.GetInt("commonbox").ToString());
    }

    public void ResetEpicBox()
    {
        txt_totalEpicbox.SetString(PlayerPrefs.GetInt("epicbox").ToString());
    }
}
