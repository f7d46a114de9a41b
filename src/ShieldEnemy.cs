/*
 * Enemy that plays a hit clip on every trigger contact, hurts the player or support ship by 300
 * when they touch it, and stays in the level's enemy list only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldEnemy : HealthManager
{
    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }
    private void OnTriggerEnter2D(Collider2D _other)
    {
        // Restarts the clip from its start on layer 0 before the tag check, so contacts with any
        // other tag play it too.
        _animator.Play("CollisionBullet", 0, 0);
        if(_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(300);

        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(300);
        }
    }
    private void OnEnable() {
        LevelManager.instance.listEnemy.Add(transform);
    }
    private void OnDisable() {
        LevelManager.instance.listEnemy.Remove(transform);
    }
}
