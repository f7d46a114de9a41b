/*
 * Runs a loop of moving and firing. On enable it picks a starting zone from its side of the
 * screen, then flies shielded along a curved two-point path to one of the other two zones near the
 * top. There it drops the shield, aims its first guns by zone and fires a randomly chosen pattern,
 * then waits half a second and moves again. The shield and collider are switched together, so the
 * enemy can only be hit while firing. Move duration, burst counts and delays come from paraEnemy
 * at the current difficulty, read at each use.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class mEnemy24 : MonoBehaviour
{
    [SerializeField]
    Transform[] trGun1;
    [SerializeField]
    Transform[] trGun2;
    [SerializeField]
    AnimationCurve curveMove;

    [SerializeField]
    GameObject shield;

    [SerializeField]
    GameObject bulletGun1Prefab;
    [SerializeField]
    GameObject bulletGun2Prefab;

    [SerializeField]
    parameter[] paraEnemy;

    /// <summary>
    /// Fire points and muzzles found once in Awake at fixed child depths under each gun transform.
    /// </summary>
    Transform[] firePointGun1;
    Transform[] firePointGun2;
    ParticleSystem[] muzzleGun1;
    ParticleSystem[] muzzleGun2;
    Collider2D m_collider;

    /// <summary>
    /// Zone 1 is left, 2 centre and 3 right; startMove always picks a zone other than the current
    /// one.
    /// </summary>
    int currentArea;

    private void Awake()
    {
        getAllComponent();
    }

    private void OnEnable()
    {
        StartCoroutine(delayMove());
    }

    private void OnDisable()
    {
        transform.DOKill();
        StopAllCoroutines();
    }

    void getAllComponent()
    {
        firePointGun1 = new Transform[trGun1.Length];
        firePointGun2 = new Transform[trGun2.Length];
        muzzleGun1 = new ParticleSystem[trGun1.Length];
        muzzleGun2 = new ParticleSystem[trGun2.Length];

        for (int i = 0; i < trGun1.Length; i++)
        {
            // For gun1 the fire point is the first child, and its first child holds the muzzle.
            firePointGun1[i] = trGun1[i].GetChild(0);
            muzzleGun1[i] = trGun1[i].GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
        }

        for (int i = 0; i < trGun2.Length; i++)
        {
            // Gun2 sits one level deeper: the fire point is the first grandchild and the muzzle is
            // its first child.
            firePointGun2[i] = trGun2[i].GetChild(0).GetChild(0);
            muzzleGun2[i] = trGun2[i].GetChild(0).GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
        }

        m_collider = GetComponent<Collider2D>();
    }

    IEnumerator delayMove()
    {
        // Waits a frame so the spawn position is set before the starting zone is chosen.
        yield return null;
        // Positive x sets zone 1, so the first move goes to zone 2 or 3; otherwise zone 3, so it
        // goes to zone 1 or 2.
        if (transform.position.x > 0)
            currentArea = 1;
        else
            currentArea = 3;
        startMove();
    }

    void startMove()
    {
        // Clears leftover tweens so the new rotate and path tweens don't run against old ones.
        transform.DOKill();
        turnOnShield();
        float movePosx = 0;
        float movePosy = 0;
        float angle = 0;

        int rd_Area = 0;
        // Integer Random.Range(0, 2) returns 0 or 1, so each of the two other zones has an even
        // chance.
        switch (currentArea)
        {
            case 1:
                if (Random.Range(0, 2) == 0)
                    rd_Area = 2;
                else
                    rd_Area = 3;
                break;
            case 2:
                if (Random.Range(0, 2) == 0)
                    rd_Area = 1;
                else
                    rd_Area = 3;
                break;
            case 3:
                if (Random.Range(0, 2) == 0)
                    rd_Area = 1;
                else
                    rd_Area = 2;
                break;
        }

        switch (rd_Area)
        {
            // Zone 1 lies 0.5 to 1.2 units in from the left edge, tilted 15 to 29 degrees. Zone 3
            // mirrors it on the right with -30 to -16 degrees, and zone 2 is within a unit of
            // centre with no tilt. All zones lie 1 to 3 units below the top limit.
            case 1:
                movePosx = Random.Range(-GeneralData.ScreenRangeX + 0.5f, -GeneralData.ScreenRangeX + 1.2f);
                movePosy = Random.Range(GeneralData.ScreenRangeY - 3.0f, GeneralData.ScreenRangeY - 1.0f);
                angle = Random.Range(15, 30);
                break;
            case 2:
                movePosx = Random.Range(-1f, 1f);
                movePosy = Random.Range(GeneralData.ScreenRangeY - 3.0f, GeneralData.ScreenRangeY - 1.0f);
                angle = 0;
                break;
            case 3:
                movePosx = Random.Range(GeneralData.ScreenRangeX - 1.3f, GeneralData.ScreenRangeX - 0.5f);
                movePosy = Random.Range(GeneralData.ScreenRangeY - 3.0f, GeneralData.ScreenRangeY - 1.0f);
                angle = Random.Range(-30, -15);
                break;
        }
        currentArea = rd_Area;
        Vector3 randomPos = new Vector3(movePosx, movePosy, 0);
        Vector3[] pathPoint = new Vector3[2];
        // Middle waypoint halfway between the current and target positions, shifted by -0.5 to 0.7
        // in y to bend the curve; e.g. from (0, 2) to (2, 4) it is (1, 3) plus that shift.
        pathPoint[0] = (randomPos + transform.position) / 2 + new Vector3(0, Random.Range(-0.5f, 0.7f), 0);
        pathPoint[pathPoint.Length - 1] = randomPos;

        // Rotation and path share durationMove, so the tilt is complete when the enemy arrives.
        transform.DORotate(new Vector3(0, 0, angle), paraEnemy[StaticVariable.Choose_difficultly].durationMove)
            .SetEase(Ease.Linear);
        transform.DOPath(pathPoint, paraEnemy[StaticVariable.Choose_difficultly].durationMove, PathType.CatmullRom)
            .SetEase(curveMove).OnComplete(() =>
            {
                StartCoroutine(spawnBullet());
            });
    }

    IEnumerator spawnBullet()
    {
        // Shield off and collider on for the whole firing phase; the next startMove turns the
        // shield back on.
        turnOffShield();
        // Aims the two gun1 transforms by zone; integer ranges exclude their upper bound, so e.g.
        // zone 1 gives the first gun 20 to 39 degrees.
        switch (currentArea)
        {
            case 1:
                trGun1[0].rotation = Quaternion.Euler(0, 0, Random.Range(20, 40));
                trGun1[1].rotation = Quaternion.Euler(0, 0, Random.Range(0, 10));
                break;
            case 2:
                trGun1[0].rotation = Quaternion.Euler(0, 0, Random.Range(-10, 10));
                trGun1[1].rotation = Quaternion.Euler(0, 0, Random.Range(-10, 10));
                break;
            case 3:
                trGun1[0].rotation = Quaternion.Euler(0, 0, Random.Range(-10, 0));
                trGun1[1].rotation = Quaternion.Euler(0, 0, Random.Range(-40, -20));
                break;
        }

        // 0 to 39 gives pattern 2 (40%), 40 to 64 pattern 1 (25%), 65 to 89 pattern 3 (25%) and 90
        // to 99 pattern 4 (10%).
        int rd_number = Random.Range(0, 100);
        int attackType = 0;
        if (rd_number < 40)
        {
            attackType = 2;
        }
        else if (rd_number < 65)
        {
            attackType = 1;
        }
        else if (rd_number < 90)
        {
            attackType = 3;
        }
        else if (rd_number < 100)
        {
            attackType = 4;
        }

        switch (attackType)
        {
            case 1:
                for (int i = 0; i < paraEnemy[StaticVariable.Choose_difficultly].maxBulletGun1; i++)
                {
                    // Each gun1 shot is a pair with x scale 1 and -1, which mirrors the path one
                    // of them takes in BulletGun1MEnemy24.
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[0].position, firePointGun1[0].rotation).transform.localScale = new Vector3(1, 1, 1);
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[0].position, firePointGun1[0].rotation).transform.localScale = new Vector3(-1, 1, 1);
                    yield return new WaitForSeconds(paraEnemy[StaticVariable.Choose_difficultly].delayBulletGun1);
                }
                // Pattern 1 ends with a single gun2 shot from the second gun2 point.
                SimplePool.Spawn(bulletGun2Prefab, firePointGun2[1].position, firePointGun2[1].rotation);
                break;
            case 2:
                // Pattern 2 fires all pairs from the first gun1, then all pairs from the second.
                for (int i = 0; i < paraEnemy[StaticVariable.Choose_difficultly].maxBulletGun1; i++)
                {
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[0].position, firePointGun1[0].rotation).transform.localScale = new Vector3(1, 1, 1);
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[0].position, firePointGun1[0].rotation).transform.localScale = new Vector3(-1, 1, 1);
                    yield return new WaitForSeconds(paraEnemy[StaticVariable.Choose_difficultly].delayBulletGun1);
                }
                for (int i = 0; i < paraEnemy[StaticVariable.Choose_difficultly].maxBulletGun1; i++)
                {
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[1].position, firePointGun1[1].rotation).transform.localScale = new Vector3(1, 1, 1);
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[1].position, firePointGun1[1].rotation).transform.localScale = new Vector3(-1, 1, 1);
                    yield return new WaitForSeconds(paraEnemy[StaticVariable.Choose_difficultly].delayBulletGun1);
                }
                break;
            case 3:
                // Takes the first gun2 point's position with the second point's rotation.
                SimplePool.Spawn(bulletGun2Prefab, firePointGun2[0].position, firePointGun2[1].rotation);
                for (int i = 0; i < paraEnemy[StaticVariable.Choose_difficultly].maxBulletGun1; i++)
                {
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[1].position, firePointGun1[1].rotation).transform.localScale = new Vector3(1, 1, 1);
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[1].position, firePointGun1[1].rotation).transform.localScale = new Vector3(-1, 1, 1);
                    yield return new WaitForSeconds(paraEnemy[StaticVariable.Choose_difficultly].delayBulletGun1);
                }
                break;
            case 4:
                // Pattern 4 fires two gun2 shots delayBulletGun2 apart, one from each gun2
                // position.
                SimplePool.Spawn(bulletGun2Prefab, firePointGun2[0].position, firePointGun2[1].rotation);
                yield return new WaitForSeconds(paraEnemy[StaticVariable.Choose_difficultly].delayBulletGun2);
                SimplePool.Spawn(bulletGun2Prefab, firePointGun2[1].position, firePointGun2[1].rotation);
                break;
        }
        // Half-second pause, then the next move; the cycle ends only when OnDisable stops it.
        yield return new WaitForSeconds(0.5f);
        startMove();
    }

    void turnOnShield()
    {
        shield.SetActive(true);
        // Collider off while the shield is up, so hits cannot land during movement.
        m_collider.enabled = false;
    }

    void turnOffShield()
    {
        shield.SetActive(false);
        m_collider.enabled = true;
    }

    [System.Serializable]
    public class parameter
    {
        public int maxBulletGun1;
        public float delayBulletGun1;
        public int maxBulletGun2;
        public float delayBulletGun2;
        public float durationMove;
    }
}
