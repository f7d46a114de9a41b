/*
 * Moves a protected ship along an entry path, then through a chain of orbit paths, and fails the
 * level when its health runs out. OnEnable resets the orbit count and starts the entry tween. When
 * that tween finishes, it enables the collider and starts the orbit chain, where each orbit tween
 * starts the next one on completion. Damage shrinks the health bar's inner child to the remaining
 * fraction of 500.
 */
using UnityEngine;
using DG.Tweening;
[System.Serializable]
public class ProtectShip : HealthManager
{
    public DOTweenPath orbitAppear;
    public DOTweenPath[] mainOrbit;
    Transform healthBar_tranform;
    public static ProtectShip instance;
    float StartHealth;
    private int cntMainOrbit;
    void Awake()
    {
        // Only the first instance becomes the static reference; later ones leave it unchanged.
        if (instance == null) {
            instance = this;
        }
        healthBar_tranform = healthbar.GetChild(0).GetChild(0);
    }
    void OnEnable()
    {
        StartHealth = 500;
        cntMainOrbit = mainOrbit.Length;
        startMove();
    }

    public override void DecreaHealth(int damageBullet)
    {
        health -= damageBullet;
        if (!HideHealthBar)
        {
            if (!healthbar.gameObject.activeSelf)
            {
                healthbar.gameObject.SetActive(true);
            }
            // For example, health 250 gives an x scale of 0.5.
            healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);
            if (health <= 0)
            {

                healthbar.gameObject.SetActive(false);

                PreDeSpawnGameobject();
            }
        }
        else
        {
            if (health <= 0)
            {
                PreDeSpawnGameobject();
            }
        }
       

    }

    void PreDeSpawnGameobject()
    {
        
        EndGameManager.instance.LevelFailed();
        GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position);
        SimplePool.Despawn(this.gameObject);
       
    }

    void startMove()
    {
        
        transform.DOPath(orbitAppear.wps.ToArray(), orbitAppear.duration, orbitAppear.pathType, orbitAppear.pathMode, 10, null).SetSpeedBased(orbitAppear.isSpeedBased).SetDelay(orbitAppear.delay).SetEase(orbitAppear.easeCurve).OnComplete(() =>
        {
            GetComponent<Collider2D>().enabled = true;
            moveToMainOrbit(0);
        });


    }
    void moveToMainOrbit(int currentOrbit)
    {
        // Stops after the last orbit; with an empty array the chain ends at once.
        if (currentOrbit >= cntMainOrbit) { return; }
        transform.DOPath(mainOrbit[currentOrbit].wps.ToArray(), mainOrbit[currentOrbit].duration, mainOrbit[currentOrbit].pathType, mainOrbit[currentOrbit].pathMode, 10, null).SetSpeedBased(mainOrbit[currentOrbit].isSpeedBased).SetEase(mainOrbit[currentOrbit].easeCurve)
            .OnComplete(() =>
        {
            moveToMainOrbit(currentOrbit+1);

        });
    }
    private void OnDisable()
    {
        // Kills running tweens so a despawned ship stops moving and its OnComplete callbacks do
        // not fire.
        transform.DOKill();
    }
}
