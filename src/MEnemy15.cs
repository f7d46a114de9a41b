/*
 * Enemy with two behaviours chosen by FlyUpInScreen. Without it, the enemy starts a repeating
 * volley on enable: two head bullets, then wing mini bullets, plus two more on difficulty 2. With
 * it, the enemy begins at half scale with its health bar hidden and sorting order 1, and waits
 * until it is within the screen range. After a random 3 to 5 s it spins, grows and rises with
 * DOTween. When that finishes it turns on its collider and rotate-to-player component, restores
 * its sorting order, calls Enemy.MoveRandom and starts the same volley. OnDisable turns the wings,
 * collider and rotation back off for that variant, so each new spawn starts in that state.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class MEnemy15 : MonoBehaviour {
    public Transform[] FirePointHead = new Transform[2];
    public Transform[] FirePointWing = new Transform[2];
    public AutoRotate[] Wing = new AutoRotate[2];

    public GameObject BulletPrefab;
    public GameObject MiniBulletPrefab;

    private float DelaySpawn;
    private float DelayBullet;

    /// <summary>
    /// StartAttack plays indices 0 and 1, so the object needs at least two AudioSource components.
    /// </summary>
    AudioSource[] audio_missile_lauch;

    Enemy m_enemy;

    public bool FlyUpInScreen;

    int def_sortingOrder;
    Vector3 def_size = new Vector3(0.5f, 0.5f, 1);
    [SerializeField]
    private AudioSource sound_wing;

    void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        audio_missile_lauch = GetComponents<AudioSource>();

        // Saved so the fly-up variant can restore its sorting order after its temporary value of
        // 1.
        def_sortingOrder = GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder;
    }

    void OnEnable()
    {
        ResetParameter();
        if (!FlyUpInScreen)
        {
            sound_wing.Play();
            StartCoroutine(StartAttack());

        }
        else
        {
            m_enemy.healthbar.gameObject.SetActive(false);
            GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 1;
            StartCoroutine(co_CheckMoveInScreen());
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();

        if (FlyUpInScreen)
        {
            for (int i = 0; i < Wing.Length; i++)
            {
                Wing[i].enabled = false;
            }
            GetComponent<Collider2D>().enabled = false;
            GetComponent<EnemyRotateToPlayer>().enabled = false;
        }
    }

    IEnumerator StartAttack()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            audio_missile_lauch[0].Play();
            SimplePool.Spawn(BulletPrefab, FirePointHead[0].position, FirePointHead[0].rotation);
            yield return new WaitForSeconds(DelayBullet);
            SimplePool.Spawn(BulletPrefab, FirePointHead[1].position, FirePointHead[1].rotation);
            // The second head bullet follows the first after DelayBullet, and the wing shots
            // follow after twice that: 0.1 s, then 0.2 s.
            yield return new WaitForSeconds(DelayBullet*2);
            audio_missile_lauch[1].Play();
            SimplePool.Spawn(MiniBulletPrefab, FirePointWing[0].position, FirePointWing[0].rotation);
            SimplePool.Spawn(MiniBulletPrefab, FirePointWing[1].position, FirePointWing[1].rotation);

            if (StaticVariable.Choose_difficultly == 2)
            {
                Debug.Log("spawn 6 bullet");
                audio_missile_lauch[0].Play();
                // Difficulty 2 reads wing points 2 and 3, so FirePointWing must hold at least four
                // entries then.
                SimplePool.Spawn(MiniBulletPrefab, FirePointWing[2].position, FirePointWing[2].rotation);
                SimplePool.Spawn(MiniBulletPrefab, FirePointWing[3].position, FirePointWing[3].rotation);
            }
            yield return new WaitForSeconds(DelaySpawn);
        }
    }

    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                DelayBullet = 0.1f;
                DelaySpawn = 3;
                break;
            case 1:
                DelayBullet = 0.1f;
                DelaySpawn = 2;
                break;
            case 2:
                DelayBullet = 0.1f;
                DelaySpawn = 1.5f;
                break;
            default:
                break;
        }
    }

    void DelayFlyUp()
    {
        StartCoroutine(CoroutineFlyUp());
    }


    IEnumerator CoroutineFlyUp()
    {
        float delay_time = UnityEngine.Random.Range(3f, 5f);
        float duration_flyup = 2.5f;
        yield return new WaitForSeconds(delay_time);

        sound_wing.Play();

        // Kills any tweens still running on the transform so they don't fight the rotate, scale
        // and move below.
        transform.DOKill();
        for(int i =0;i<Wing.Length;i++)
        {
            Wing[i].enabled = true;
        }
        // Detached so a former parent's movement no longer carries it during and after the fly-up.
        transform.parent = null;
        // -720 degrees with FastBeyond360 makes two full turns over 2.5 s instead of taking the
        // shortest rotation.
        transform.DORotate(new Vector3(0, 0, -720), duration_flyup, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
        transform.DOScale(Vector3.one, duration_flyup).SetEase(Ease.Linear);
        // The target is one unit up and up to one unit sideways from where the fly-up begins.
        transform.DOMove(transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 1, 0), duration_flyup, false).SetEase(Ease.Linear).OnComplete(() =>
        {

            transform.DOKill();
            GetComponent<Collider2D>().enabled = true;
            GetComponent<EnemyRotateToPlayer>().enabled = true;
            gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = def_sortingOrder;
            m_enemy.MoveRandom();
            StartCoroutine(StartAttack());
        });

    }
    IEnumerator co_CheckMoveInScreen()
    {
        // Waits one frame before forcing half scale and zero rotation, so these win over values
        // set in the spawn frame.
        yield return null;
        transform.localScale = def_size;

        transform.rotation = Quaternion.Euler(0, 0, 0);

        while (true)
        {
            // Checked every frame until the y bound and the absolute x bound both hold. The fly-up
            // is then scheduled once and the loop ends.
            if (transform.position.y < GeneralData.ScreenRangeY)
            {
                if (Mathf.Abs(transform.position.x) < GeneralData.ScreenRangeX)
                {
                    DelayFlyUp();
                    yield break;
                }
            }
            yield return null;
        }
    }
}
