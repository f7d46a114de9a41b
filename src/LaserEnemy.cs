/*
 * Applies damage from an enemy laser beam and cuts the drawn beam short at the player or support
 * ship it touches. While a target stays in the trigger, damage is dealt on every stay callback,
 * and both the line's second point and the explosion child move to the target's distance. Leaving,
 * disabling or SetLaserToDefault put both back at the default length. Unless laserBoss is set,
 * enabling plays the attack animation from its start.
 */
using UnityEngine;

public class LaserEnemy : MonoBehaviour
{

    private Animator _animator;
    private LineRenderer _lineLaser;
    private Transform _explosionEffect;
    /// <summary>
    /// Local end point along negative y used whenever no target shortens the beam.
    /// </summary>
    private float defLengh=-100;
    public int BaseDamageLaser;
    private int damageLaser;
    public bool laserBoss=false;
    void Awake()
    {
        _animator = GetComponent<Animator>();
        _lineLaser = GetComponent<LineRenderer>();
        _explosionEffect = transform.GetChild(2);
        ResetDamageLaser();
    }

    private void OnEnable()
    {
        if (laserBoss)
        {
            return;
        }
        StartAttack();
    }

    void StartAttack()
    {
        _animator.Play("attack", 0, 0);
    }

    void OnTriggerStay2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(damageLaser);
            // Dividing by the y scale turns the world distance into local units: a target 6 units
            // away under a scale of 2 puts the end at local y -3.
            _lineLaser.SetPosition(1, new Vector3(0, -Vector2.Distance(transform.position, _other.transform.position) / transform.lossyScale.y, 0));
            _explosionEffect.localPosition = new Vector3(0, -Vector2.Distance(transform.position, _other.transform.position) / transform.lossyScale.y, 0);
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(damageLaser);
                _lineLaser.SetPosition(1, new Vector3(0, -Vector2.Distance(transform.position, _other.transform.position) / transform.lossyScale.y, 0));
                _explosionEffect.localPosition = new Vector3(0, -Vector2.Distance(transform.position, _other.transform.position) / transform.lossyScale.y, 0);
            }
        }
    }

    void OnTriggerExit2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            _lineLaser.SetPosition(1, new Vector3(0, defLengh, 0));
            _explosionEffect.localPosition = new Vector3(0, defLengh, 0);
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                _lineLaser.SetPosition(1, new Vector3(0, defLengh, 0));
                _explosionEffect.localPosition = new Vector3(0, defLengh, 0);
            }
        }
    }

    private void OnDisable()
    {
        _lineLaser.SetPosition(1, new Vector3(0, defLengh, 0));
        _explosionEffect.localPosition = new Vector3(0, defLengh, 0);
    }
    public void SetLaserToDefault () {
        _lineLaser.SetPosition(1, new Vector3(0, defLengh, 0));
        _explosionEffect.localPosition = new Vector3(0, defLengh, 0);
    }
    private void ResetDamageLaser()
    {
        // Difficulty adds a fixed bonus once, in Awake: a base of 10 gives 12, 14 or 15. Any other
        // value leaves damageLaser unchanged, and it starts at 0.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                damageLaser = BaseDamageLaser + 2;
                break;
            case 1:
                damageLaser = BaseDamageLaser + 4;
                break;
            case 2:
                damageLaser = BaseDamageLaser + 5;
                break;
        }
    }
}
