/*
 * Enemy with two weapon groups and a body that slowly turns toward the player, limited to ±45°. On
 * enable it starts two endless firing loops and a delayed step that changes the Enemy's speed
 * range and starts rotation. The small gun sprays fast bursts with random spread. The medium gun
 * fires heavier rounds, one fire point at a time. StopAllFire stops every coroutine and restarts
 * only rotation; disabling stops all of them.
 */
using System.Collections;
using UnityEngine;

public class mEnemy18Controller : MonoBehaviour
{
    //------------------LEFT SIDE IS Weapon---- RIGHT SIDE IS Sound effect
    //-------Small gun here--LEFT side is Gun left (Gun -1)
    public Transform[] FirePoints_1;
    public GameObject prefab_projectile_small;            //BULLET INPUT SMALL GUN

    //-------Medium gun here RIGHT side is Gun right(Gun 2)
    public Transform[] FirePoints_2;
    public GameObject prefab_projectile_medium;          //Add BULLET INPUT MEDIUM GUN
    
    //------These for Rotate------     
    private float rotateSpeed = 1f;
    private float limitAngle = 45f;
    private Transform m_player;
    private Transform m_transform;

    public AudioSource audioShot1;
    public AudioSource audioShot2;

    private void Awake()
    {
        m_transform = transform;
    }

    void OnEnable()
    {
        // The DamageableEffect component is turned off on every enable.
        GetComponent<DamageableEffect>().enabled = false;

        StartCoroutine(OnFire1());
        StartCoroutine(OnFire2());
        StartCoroutine(DelayMoveRandom());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator DelayMoveRandom() 
    {
        // Waits until the end of the first frame before writing the Enemy's speed range.
        yield return new WaitForEndOfFrame();
        Enemy enemyScript = GetComponent<Enemy>();
        enemyScript.minMoveSpeed = 0.7f;
        enemyScript.maxMoveSpeed = 1.1f;

        StartCoroutine(rotate());
    }

    public void StopAllFire()
    {
        StopAllCoroutines();
        // StopAllCoroutines also ends rotation, so rotation is started again here.
        StartCoroutine(rotate()); 
    }

    IEnumerator OnFire1()
    {
        YieldInstruction delayShot = new WaitForSeconds(0.05f);
        YieldInstruction wait4fire = new WaitForSeconds(2.5f);
        int fireRate = 10;

        yield return new WaitForSeconds(1f);

        // Difficulty 0 keeps the 2.5 s pause; Mid uses 2 s and Hard 1.5 s.
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                wait4fire = new WaitForSeconds(2f);
                break;
            case 2:
                wait4fire = new WaitForSeconds(1.5f);
                break;
        }

        while (true)
        {
            // Example: 10 steps 0.05 s apart take about 0.5 s, and each step fires one bullet per
            // small fire point, so two points fire 20 bullets per burst.
            for (int i = 0; i < fireRate; i++)
            {
                for (int j = 0; j < FirePoints_1.Length; j++)
                {
                    audioShot1.Play();
                    // The added 0–12° spread goes only in one rotational direction from the fire
                    // point's angle.
                    SimplePool.Spawn(prefab_projectile_small, FirePoints_1[j].position, Quaternion.Euler(0, 0, FirePoints_1[j].eulerAngles.z + Random.Range(0f, 12f)));
                }
                yield return delayShot;
            }
            yield return wait4fire;
        }
    }

    //QUAI BAN TIA LON
    IEnumerator OnFire2()
    {
        YieldInstruction delayShot = new WaitForSeconds(1.8f);
        YieldInstruction delay2gun = new WaitForSeconds(0.3f);
        YieldInstruction wait4fire = new WaitForSeconds(3);

        int fireRate = 3;

        // Only the pause between rounds changes: 1.8 s on Normal, 1.5 s on Mid, 1.2 s on Hard.
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                delayShot = new WaitForSeconds(1.5f);
                break;
            case 2:
                delayShot = new WaitForSeconds(1.2f);
                break;
        }

        yield return new WaitForSeconds(2f);
        while (true)
        {
            for (int i = 0; i < fireRate; i++)
            {
                for (int j = 0; j < FirePoints_2.Length; j++)
                {
                    audioShot2.Play();
                    SimplePool.Spawn(prefab_projectile_medium, FirePoints_2[j].position, FirePoints_2[j].rotation);
                    // Waiting after each fire point makes the medium guns fire in turn, 0.3 s
                    // apart.
                    yield return delay2gun;
                }
                // Example on Normal with two fire points: each round takes 0.6 s plus a 1.8 s
                // pause, and three rounds are followed by 3 s.
                yield return delayShot;
            }
            yield return wait4fire;
        }
    }

    IEnumerator rotate()
    {
        while (true)
        {
            if (m_player == null)
            {
                // Only one frame is skipped while the player's transform is fetched.
                m_player = PlayerClient.instance.transform;
            }
            else
            {
                //Rotate this bullet to Player
                Vector3 angle2point = m_transform.position - m_player.position;
                angle2point.Normalize();
                Vector3 tempAngle2bullet = new Vector3(0, 0, (Mathf.Atan2(angle2point.y, angle2point.x)) * Mathf.Rad2Deg - 90);
                // Limits the aim to ±45°, so the body never faces far to the side.
                tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle, limitAngle);
                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
            }
            yield return null;
        }
    }
}
