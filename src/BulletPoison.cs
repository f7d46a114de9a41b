/*
 * Controls a pooled poison shot with two phases. It flies along its up axis for a random 0.4 to
 * 1.1 seconds, then stops and becomes a puddle that animates, spawns bubbles and hurts any tagged
 * target inside it. After timeActicePoison seconds the puddle fades, every visual is reset to the
 * flight state and the object despawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BulletPoison : MonoBehaviour
{
    public Transform Bullet_Poison;
    public Transform Solution_Poison;
    public GameObject bubblePrefabs;

    private Rigidbody2D _rigibody;
    public int DamagePoison;
    public float timeActicePoison;
    private SpriteRenderer SolutionPoisonSprite;
    private SpriteRenderer BulletPoisonSprite;
    /// <summary>
    /// These bound where bubbles appear, and LimitBubbley is also the shortest flight time.
    /// </summary>
    private const float LimitBubblex = 0.9f;
    private const float LimitBubbley = 0.4f;
    private Animator _animator;


    public float speed = 9;
    public AudioSource s_spawn;
    public AudioSource s_acid;

    void Awake()
    {
        _rigibody = this.GetComponent<Rigidbody2D>();
        SolutionPoisonSprite = Solution_Poison.GetComponent<SpriteRenderer>();
        BulletPoisonSprite = Bullet_Poison.GetChild(0).GetComponent<SpriteRenderer>();
        _animator = this.GetComponent<Animator>();
    }

    void OnEnable()
    {
        if (_rigibody == null) {
            _rigibody = this.GetComponent<Rigidbody2D>();
        }
        StartMove();
    }

    void StartMove()
    {
        s_spawn.Play();
        Bullet_Poison.localScale = new Vector3(0.2f, 0.2f, 1);
        Bullet_Poison.DOScale(new Vector3(1, 1, 1), 0.5f);
        _rigibody.velocity = transform.up * speed;
        StartCoroutine(TimeMove(Random.Range(LimitBubbley, 1.1f)));
    }

    void StopMove()
    {
        _rigibody.velocity = Vector2.zero;
        // The animator runs only during the puddle phase, and LifeTime switches it off again
        // before the fade.
        this.GetComponent<Animator>().enabled = true;
        _animator.Play("PoisonActive");
        // Sets the world rotation to zero so the puddle stands upright whatever direction the shot
        // flew.
        Solution_Poison.rotation = Quaternion.Euler(0, 0, 0);
        StartCoroutine(LifeTime(timeActicePoison));
        StartCoroutine(SpawnBubble());
        s_acid.Play();
    }

    private void OnTriggerStay2D(Collider2D _other) {
        // Damage is applied on every stay callback, with no frame spacing.
        if (_other.tag == "Player") {
            PlayerClient.instance.DecreaHealth(DamagePoison);
        } else if (_other.tag == "SupportShip") {
            SupportShip.instance.DecreaHealth(DamagePoison);
        }
    }

    IEnumerator LifeTime(float lifetime)
    {
        // With timeActicePoison 3, the puddle stays at full colour for 2 seconds and fades to
        // transparent over the last second.
        yield return new WaitForSeconds(lifetime *2/ 3);
        this.GetComponent<Animator>().enabled = false;
        SolutionPoisonSprite.DOColor(new Color32(255,255,255,0), lifetime / 3).SetEase(Ease.Linear);
        yield return new WaitForSeconds(lifetime / 3);
        SolutionPoisonSprite.DOKill(false);
        // Resets colours, scale and the active child so the next spawn from the pool starts as a
        // flying bullet.
        SolutionPoisonSprite.color = Color.white;
        Bullet_Poison.DOKill(false);
        Bullet_Poison.gameObject.SetActive(true);
        Solution_Poison.gameObject.SetActive(false);
        BulletPoisonSprite.color = Color.white;
        Bullet_Poison.localScale = new Vector3(1, 1, 1);

        SimplePool.Despawn(this.gameObject);

    }

    IEnumerator TimeMove(float timemove)
    {
        yield return new WaitForSeconds(timemove);
        StopMove();
    }



    IEnumerator SpawnBubble()
    {
        float randomSizeBubble;
        while (true)
        {

            randomSizeBubble = Random.Range(0.2f, 0.4f);
            // The far-off spawn position is replaced right after by a random local point within
            // ±0.9 by ±0.4 of the puddle centre.
            GameObject bubble_temp = SimplePool.Spawn( bubblePrefabs, new Vector3(50, 50, 0), Quaternion.Euler(0,0,0));
            bubble_temp.transform.localScale = new Vector3(randomSizeBubble, randomSizeBubble, 1);
            bubble_temp.transform.SetParent(Solution_Poison);
            bubble_temp.transform.localPosition = new Vector2(Random.Range(-LimitBubblex, LimitBubblex), Random.Range(-LimitBubbley, LimitBubbley));
            yield return new WaitForSeconds(Random.Range(0.05f,0.15f));

        }

    }
}
