/*
 * Holds the game's sound sources behind a static instance set in Awake, so the most recently
 * awakened controller receives the calls. Shot and coin sounds are spawned as pooled objects at
 * the origin, while item and enemy shot sounds replay fixed AudioSources.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    //============= SHOOT =============
    public GameObject Ship1Shot;
    public GameObject Ship3Shot;
    public GameObject get_coin;
    public AudioSource get_item;
    [SerializeField] AudioSource ShotEffect_mEnemy10;
    void Awake()
    {
        instance = this;
    }
    public void playShot()
    {
        SimplePool.Spawn(Ship1Shot, Vector3.zero, Quaternion.identity);
    }
    public void playShot3()
    {
        SimplePool.Spawn(Ship3Shot, Vector3.zero, Quaternion.identity);
    }

    //============== GET COIN ==========
    public void GetCoin()
    {
        SimplePool.Spawn(get_coin, Vector3.zero, Quaternion.identity);
    }

    public void GetItem()
    {
        get_item.Play();
    }
    //==========  ShotEffect============
    public void Shot_mEnemy10()
    {
        ShotEffect_mEnemy10.Play();
    }

}
