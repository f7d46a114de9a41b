/*
 * Fires in waves, left fire points one by one and then right ones, between the Enemy component's
 * start and stop attack signals. When flagged to fly up into the screen, it enters small with its
 * health bar hidden and sorting order set to 1, waits until it is inside the screen range, then
 * after a random delay spins, grows and rises. When that rise finishes it turns its collider and
 * rotation-to-player script back on, restores its sorting order and hands movement to
 * Enemy.MoveRandom. StopAttack stops every coroutine on this component, including those fly-up
 * steps if they are still waiting.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class mEnemy23 : MonoBehaviour
{

    [SerializeField] Transform[] FirePointLeft;
    [SerializeField] Transform[] FirePointRight;
    [SerializeField] GameObject wing_rotate;
    [SerializeField] GameObject wing_idle;
    [SerializeField] GameObject bulletPrefab;
    [SerializeField] bool isFlyUpInScreen;
    [SerializeField] AudioSource sound_wing;

    /// <summary>
    /// Muzzle particle taken from the first child of each fire point, at the same index as its fire
    /// point.
    /// </summary>
    ParticleSystem[] muzzleGunLeft;
    ParticleSystem[] muzzleGunRight;

    public mEnemy23.EnemyParameter[] parameter;
    /// <summary>
    /// Read on enable, so later changes to the chosen difficulty only affect this enemy after it is
    /// enabled again.
    /// </summary>
    int currentDifficultly;
    Enemy m_enemy;
    /// <summary>
    /// Read in Awake and restored when the fly-up ends, since OnEnable may have set the order to 1.
    /// </summary>
    int def_sortingOrder;
    /// <summary>
    /// Scale forced at the start of the fly-up; DOScale then grows it to one.
    /// </summary>
    Vector3 def_size = new Vector3(0.5f, 0.5f, 1);

    private void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        // Subscribed once in Awake, so enabling a pooled enemy again adds no duplicate handlers.
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;

        muzzleGunLeft = new ParticleSystem[FirePointLeft.Length];
        for (int i = 0; i < FirePointLeft.Length; i++)
        {
            muzzleGunLeft[i] = FirePointLeft[i].GetChild(0).GetComponent<ParticleSystem>();
        }

        muzzleGunRight = new ParticleSystem[FirePointRight.Length];
        for (int i = 0; i < FirePointRight.Length; i++)
        {
            muzzleGunRight[i] = FirePointRight[i].GetChild(0).GetComponent<ParticleSystem>();
        }
        def_sortingOrder = GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder;
    }

    private void OnEnable()
    {
        currentDifficultly = StaticVariable.Choose_difficultly;
        if (!isFlyUpInScreen)
        {
            wing_rotate.SetActive(true);
            wing_idle.SetActive(false);
            sound_wing.Play();
        }
        else
        {
            m_enemy.healthbar.gameObject.SetActive(false);
            GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 1;
            // Only this branch starts the screen check, so plain enemies never fly up.
            StartCoroutine(co_CheckMoveInScreen());
            wing_rotate.SetActive(false);
            wing_idle.SetActive(true);
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        if (isFlyUpInScreen)
        {
            // Stays off through the next enable; in this code only the end of the fly-up turns
            // these back on.
            GetComponent<Collider2D>().enabled = false;
            GetComponent<EnemyRotateToPlayer>().enabled = false;
        }
    }

    IEnumerator startSpawnBullet()
    {
        yield return new WaitForSeconds(1);
        // Repeats until StopAttack or disable; e.g. two points per side with delayBullet 0.2,
        // delayChangeGun 0.5 and delayWaveAttack 2 makes each wave last 0.4 + 0.5 + 0.4 + 2 = 3.3
        // seconds.
        while (true)
        {
            for (int i = 0; i < FirePointLeft.Length; i++)
            {
                SimplePool.Spawn(bulletPrefab, FirePointLeft[i].position, FirePointLeft[i].rotation);
                muzzleGunLeft[i].Play();
                yield return new WaitForSeconds(parameter[currentDifficultly].delayBullet);
            }

            yield return new WaitForSeconds(parameter[currentDifficultly].delayChangeGun);

            for (int i = 0; i < FirePointRight.Length; i++)
            {
                SimplePool.Spawn(bulletPrefab, FirePointRight[i].position, FirePointRight[i].rotation);
                muzzleGunRight[i].Play();
                yield return new WaitForSeconds(parameter[currentDifficultly].delayBullet);
            }

            yield return new WaitForSeconds(parameter[currentDifficultly].delayWaveAttack);
        }
    }

    void StartAttack()
    {
        StartCoroutine(startSpawnBullet());
    }

    void StopAttack()
    {
        StopAllCoroutines();
    }

    IEnumerator co_CheckMoveInScreen()
    {
        // Waits a frame, then overrides whatever scale and rotation were set on spawn.
        yield return null;
        transform.localScale = def_size;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        while (true)
        {
            // Starts the fly-up once the enemy is below the top limit and horizontally within
            // range, then ends this check.
            if (transform.position.y < GeneralData.ScreenRangeY)
            {
                if (Mathf.Abs(transform.position.x) < GeneralData.ScreenRangeX)
                {
                    StartCoroutine(CoroutineFlyUp());
                    yield break;
                }
            }
            yield return null;
        }
    }

    IEnumerator CoroutineFlyUp()
    {
        float delay_time = Random.Range(3.0f, 4.0f);
        float duration_flyup = 2.5f;
        yield return new WaitForSeconds(delay_time);
        sound_wing.Play();
        transform.DOKill();
        // Unparents before tweening, so a moving parent no longer carries it.
        transform.parent = null;
        wing_rotate.SetActive(true);
        wing_idle.SetActive(false);
        // Spins clockwise one to three full turns, since integer Random.Range excludes 4, over 2.5
        // seconds. Meanwhile it grows to full scale and rises one unit with a sideways drift of up
        // to one unit.
        transform.DORotate(new Vector3(0, 0, -360 * Random.Range(1, 4)), duration_flyup, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
        transform.DOScale(Vector3.one, duration_flyup).SetEase(Ease.Linear);
        transform.DOMove(transform.position + new Vector3(Random.Range(-1.0f, 1.0f), 1, 0), duration_flyup).SetEase(Ease.Linear)
            .OnComplete(() => {
                // Runs only after the rise completes, so the enemy cannot be hit and does not turn
                // toward the player while rising.
                transform.DOKill();
                GetComponent<Collider2D>().enabled = true;
                GetComponent<EnemyRotateToPlayer>().enabled = true;
                GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = def_sortingOrder;
                m_enemy.MoveRandom();
            });
    }
    [System.Serializable]
    public class EnemyParameter
    {
        public float delayBullet;
        public float delayChangeGun;
        public float delayWaveAttack;
    }
}
