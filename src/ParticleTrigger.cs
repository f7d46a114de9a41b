/*
 * Applies damage, scaled by difficulty, when flame particles enter the player's or the support
 * ship's collider. OnEnable registers those colliders in the particle trigger's slots 0 and 1 and
 * picks the damage value. OnParticleTrigger then charges each entering particle to whichever ship
 * is nearer to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleTrigger : MonoBehaviour
{
    private ParticleSystem ps;
    private int DamageParicle;

    public int DamageNormal;

    public int DamageHard;

    public int DamageCrazy;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        // Slots are set only while empty, so re-enabling keeps the existing colliders. The ship
        // slot is skipped when no support ship instance exists.
        if (ps.trigger.GetCollider(0) == null)
        {
            ps.trigger.SetCollider(0, PlayerClient.instance.GetComponent<Collider2D>());
        }
        if (SupportShip.instance != null)
        {
            if (ps.trigger.GetCollider(1) == null)
            {
                ps.trigger.SetCollider(1, SupportShip.instance.GetComponent<Collider2D>());
            }
        }

        ResetFireDamage();
    }

    // Gây sát thương nếu va chạm vào player
    private void OnParticleTrigger()
    {
        List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
        int numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);
        for (int i = 0; i < numEnter; i++)
        {
            ParticleSystem.Particle p = enter[i];
            // When the support ship is missing or inactive, every entering particle hits the
            // player.
            if (SupportShip.instance == null || !SupportShip.instance.gameObject.activeSelf)
            {
                PlayerClient.instance.DecreaHealth(DamageParicle);
            }
            else
            {
                // The nearer ship takes the hit, and ties go to the support ship. For example, a
                // particle 1 unit from the player and 2 units from the ship damages the player.
                if (Vector2.Distance(PlayerClient.instance.transform.position, p.position) < Vector2.Distance(SupportShip.instance.transform.position, p.position))
                {
                    PlayerClient.instance.DecreaHealth(DamageParicle);
                }
                else
                {
                    SupportShip.instance.DecreaHealth(DamageParicle);
                }
            }
            enter[i] = p;
        }
        ps.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);
    }

    private void ResetFireDamage()
    {
        // Difficulty 0, 1 and 2 select DamageNormal, DamageHard or DamageCrazy. Any other value
        // keeps the previous damage.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                DamageParicle = DamageNormal;
                break;

            case 1:
                DamageParicle = DamageHard;
                break;

            case 2:
                DamageParicle = DamageCrazy;
                break;
        }
    }
}
