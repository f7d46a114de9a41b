/*
 * Pulls objects that touch this trigger into the black hole's centre. If the player is caught, it
 * also runs a map-change sequence and then starts play again. An enemy is parented under the hole,
 * shrunk and moved to its centre, and then despawned; it counts as a kill unless it is Immortal.
 * For the player, each tween's completion starts the next stage: AttractorPlayer shrinks the ship
 * containers, ChangeScene grows the core, clears tagged objects and flips the backgrounds,
 * GetOutBlackHole brings the ships back out, and StartNextWave gives control back and destroys the
 * hole. All of this works through the LevelManager, PlayerClient, SupportShip, EndGameManager and
 * UIManager singletons.
 */
using System.Collections;
using System.Collections.Generic;
using VELDANIA.App.Enemys;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;

public class BlackHoleManager : MonoBehaviour
{
    public float timeAttractor = 0.5f;
    /// <summary>
    /// Child count taken in Awake, before anything is pulled in. OnDisable destroys only the
    /// children at indices past this count, which are the objects parented here at runtime.
    /// </summary>
    private int defTotalChild;
    public AnimationCurve curveAttractor;
    public Transform CoreBlackHole;
    public GameObject EffectBlackHole;
    public GameObject EffectChangeMap;

    void Awake()
    {
        defTotalChild = transform.childCount;
    }

    void OnEnable()
    {
        EffectBlackHole.SetActive(true);
        EffectChangeMap.SetActive(false);

        // ChangeScene scales the core up to 15 and then down to 0, so each enable puts it back to
        // half size.
        CoreBlackHole.localScale = new Vector3(.5f, .5f, 1);
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "enemy")
        {
            // The collider is turned off first so the same object cannot fire this trigger again
            // while it is being pulled in.
            _other.enabled = false;
            // Enemies are pulled one frame later through a coroutine; the player and the support
            // ship are handled at once.
            StartCoroutine(delayAttractEnemy(_other.transform));
        }

        if (_other.tag == "Player")
        {
            _other.enabled = false;
            AttractorPlayer();
        }
        if (_other.tag == "SupportShip")
        {
            _other.enabled = false;
            AttractorSupportship();
        }
    }

    void AttractorEnemy(Transform t_enemy)
    {
        // Kills the enemy's running tweens so its own movement does not fight the pull.
        t_enemy.DOKill();
        // Parenting under the hole makes the local-space move to zero end at the hole's centre,
        // and carries the enemy along if the hole moves.
        t_enemy.parent = transform;

        t_enemy.DOScale(Vector3.zero, timeAttractor).SetEase(curveAttractor);
        t_enemy.DOLocalMove(Vector3.zero, timeAttractor).SetEase(curveAttractor).OnComplete(() =>
        {
            // The enemy is unparented before despawning. Otherwise the pooled object would stay a
            // child of the hole and be destroyed by OnDisable.
            t_enemy.parent = null;
            if (!t_enemy.GetComponent<Enemy>().Immortal)
                LevelManager.instance.totalEnemyKilled++;
            SimplePool.Despawn(t_enemy.gameObject);
        });
    }

    IEnumerator delayAttractEnemy(Transform _enemy)
    {
        yield return null;
        AttractorEnemy(_enemy);
    }

    void AttractorPlayer()
    {
        PlayerClient.instance.transform.DOKill();
        LevelManager.instance.SkipWaveInBlackHole = false;
        Vector3 t_MinScale = new Vector3(.1f, .1f, 1);
        PlayerClient.instance.UsingShield = true;
        PlayerClient.instance.StopFire();
        UIManager.instance.LockCanvas.SetActive(true);
        // Stops every coroutine running on LevelManager for the length of the transition.
        LevelManager.instance.StopAllCoroutines();
        PlayerClient.instance.GetComponent<PlayerTouchControl>().OffSlowMotion();
        PlayerClient.instance.GetComponent<PlayerTouchControl>().enabled = false;
        // The player is parented to the hole for the pull; GetOutBlackHole later unparents the
        // ship containers.
        PlayerClient.instance.transform.parent = transform;
        EndGameManager.instance.ContainTinyShip.transform.DOScale(t_MinScale, timeAttractor).SetEase(curveAttractor);

        EndGameManager.instance.ContainMainShip.transform.DOScale(t_MinScale, timeAttractor).SetEase(curveAttractor);
        // The two containers shrink together, but only the main container's move to the hole
        // centre leads on to ChangeScene when it completes.
        EndGameManager.instance.ContainMainShip.transform.DOLocalMove(Vector3.zero, timeAttractor).SetEase(curveAttractor).OnComplete(ChangeScene);
    }

    void AttractorSupportship()
    {
        SupportShip.instance.StopFire();
        SupportShip.instance.StopMove();
        SupportShip.instance.StartProtectShip();

        SupportShip.instance.transform.DOKill();
        SupportShip.instance.transform.DOScale(Vector3.zero, timeAttractor / 2).SetEase(curveAttractor);
        SupportShip.instance.transform.DOLocalMove(Vector3.zero, timeAttractor / 2).SetEase(curveAttractor);
    }

    void ChangeScene()
    {
        // The core grows to 15 over 0.7 s. Clearing the field and swapping the map happen only
        // after it finishes.
        CoreBlackHole.DOScale(new Vector3(15, 15, 1), .7f).SetEase(Ease.InSine).OnComplete(() =>
        {
            CollectGameobject();
            EffectBlackHole.SetActive(false);
            transform.DOKill();

            // Whichever background is active is swapped for the other, so entering and leaving the
            // black-hole map use the same code.
            if (LevelManager.instance.Bg_BlackHole.activeSelf)
            {
                LevelManager.instance.Bg_BlackHole.SetActive(false);
                LevelManager.instance.Bg_Main.SetActive(true);
            }
            else
            {
                LevelManager.instance.Bg_BlackHole.SetActive(true);
                LevelManager.instance.Bg_Main.SetActive(false);
            }

            EffectChangeMap.transform.position = Vector3.zero;
            EffectChangeMap.SetActive(true);

            // The core shrinks back to zero after a 1.5 s delay, taking 0.7 s. The ships therefore
            // start coming out about 2.2 s after the expansion ends.
            CoreBlackHole.DOScale(new Vector3(0, 0, 0), .7f).SetEase(Ease.OutSine).SetDelay(1.5f).OnComplete(GetOutBlackHole);

            // The support ship is unparented, stopped, shielded and kept at zero scale until
            // GetOutBlackHole brings it back.
            if (SupportShip.instance != null && SupportShip.instance.gameObject.activeSelf)
            {
                SupportShip.instance.transform.parent = null;
                SupportShip.instance.StopFire();
                SupportShip.instance.StopMove();
                SupportShip.instance.StartProtectShip();

                SupportShip.instance.transform.localScale = Vector3.zero;
                SupportShip.instance.transform.DOKill();
            }
        });
    }

    void GetOutBlackHole()
    {
        float time = 1.5f;
        Vector3 startPos = Vector3.zero;
        UIManager.instance.LockCanvas.SetActive(false);
        EffectChangeMap.SetActive(false);

        // The containers are unparented so that Destroy(gameObject) in StartNextWave does not take
        // them with the hole, since destroying a parent destroys its children.
        EndGameManager.instance.ContainTinyShip.transform.parent = null;
        EndGameManager.instance.ContainMainShip.transform.parent = null;

        EndGameManager.instance.ContainTinyShip.transform.DOScale(Vector3.one, time).SetEase(Ease.Linear);
        EndGameManager.instance.ContainMainShip.transform.DOScale(Vector3.one, time).SetEase(Ease.Linear);
        EndGameManager.instance.ContainMainShip.transform.DOMove(startPos, time).SetEase(Ease.OutSine);
        // A -1080° rotation gives three full spins. FastBeyond360 makes the tween turn the whole
        // angle instead of taking the shortest path. Only this tween's completion starts the next
        // wave.
        EndGameManager.instance.ContainMainShip.transform.DORotate(new Vector3(0, 0, -360 * 3), time, RotateMode.FastBeyond360).SetEase(Ease.OutSine).OnComplete(StartNextWave);

        if (SupportShip.instance != null && SupportShip.instance.gameObject.activeSelf)
        {
            SupportShip.instance.transform.parent = null;
            SupportShip.instance.transform.localScale = Vector3.zero;
            SupportShip.instance.transform.DOScale(Vector3.one, time).SetEase(Ease.Linear);
            // The support ship comes out at a random x between -2 and 2, with y fixed at -1.
            SupportShip.instance.transform.DOMove(new Vector3(UnityEngine.Random.Range(-2f, 2f), -1f, 0), time).SetEase(Ease.OutSine);
            SupportShip.instance.transform.DORotate(new Vector3(0, 0, -360 * 3), time, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
        }
    }

    void CollectGameobject()
    {
        // Despawns every object with the listed tags anywhere in the scene. Enemies are counted as
        // kills unless Immortal, and their tweens are killed and they are unparented first, as in
        // AttractorEnemy.
        GameObject[] listObjects = GameObject.FindGameObjectsWithTag("enemy");
        for (int i = 0; i < listObjects.Length; i++)
        {
            if (!listObjects[i].GetComponent<Enemy>().Immortal)
                LevelManager.instance.totalEnemyKilled++;
            listObjects[i].transform.DOKill();
            listObjects[i].transform.parent = null;
            SimplePool.Despawn(listObjects[i]);
        }

        listObjects = GameObject.FindGameObjectsWithTag("bullet_enemy");
        for (int i = 0; i < listObjects.Length; i++)
        {
            SimplePool.Despawn(listObjects[i]);
        }

        listObjects = GameObject.FindGameObjectsWithTag("bullet_player");
        for (int i = 0; i < listObjects.Length; i++)
        {
            SimplePool.Despawn(listObjects[i]);
        }

        listObjects = GameObject.FindGameObjectsWithTag("Explosion");
        for (int i = 0; i < listObjects.Length; i++)
        {
            SimplePool.Despawn(listObjects[i]);
        }

        listObjects = GameObject.FindGameObjectsWithTag("coin");
        for (int i = 0; i < listObjects.Length; i++)
        {
            SimplePool.Despawn(listObjects[i]);
        }

        listObjects = GameObject.FindGameObjectsWithTag("Blackhole");
        for (int i = 0; i < listObjects.Length; i++)
        {
            // Other black holes are destroyed, but this one is skipped because it still has to run
            // GetOutBlackHole and StartNextWave.
            if (listObjects[i].Equals(gameObject))
                continue;
            Destroy(listObjects[i]);
        }
    }

    void StartNextWave()
    {
        if (SupportShip.instance != null && SupportShip.instance.gameObject.activeSelf)
        {
            SupportShip.instance.transform.DOKill();
            SupportShip.instance.transform.localScale = Vector3.one;
            SupportShip.instance.transform.rotation = Quaternion.Euler(0, 0, 0);
            SupportShip.instance.StartFire();
            SupportShip.instance.StartMove();

            // On the black-hole map the support ship is shielded without a time limit; on the main
            // map ProtectShipInTime is called with 3.
            if (LevelManager.instance.Bg_BlackHole.activeSelf)
                SupportShip.instance.StartProtectShip();
            else
                SupportShip.instance.ProtectShipInTime(3);

            SupportShip.instance.GetComponent<Collider2D>().enabled = true;
        }

        // Turns back on the player collider that OnTriggerEnter2D disabled, and removes the shield
        // set in AttractorPlayer.
        PlayerClient.instance.GetComponent<Collider2D>().enabled = true;
        PlayerClient.instance.UsingShield = false;
        PlayerClient.instance.ContinueFire();

        EndGameManager.instance.ContainMainShip.transform.DOKill();
        EndGameManager.instance.ContainTinyShip.transform.DOKill();
        PlayerClient.instance.transform.rotation = Quaternion.Euler(0, 0, 0);
        PlayerClient.instance.GetComponent<PlayerTouchControl>().enabled = true;

        // On arriving in the black-hole map, every remaining active enemy except one is added to
        // the kill count. Example: totalEnemyActive 5 adds 4 kills; the active count is then set
        // to 1.
        if (LevelManager.instance.Bg_BlackHole.activeSelf)
            LevelManager.instance.totalEnemyKilled += LevelManager.instance.totalEnemyActive - 1;

        LevelManager.instance.totalEnemyActive = 1;
        Destroy(gameObject);
    }

    void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so childCount does not change during this
        // loop. Example: 2 children at Awake and 5 now destroys the children at indices 2, 3 and
        // 4.
        for (int i = defTotalChild; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);

        }
    }
}
