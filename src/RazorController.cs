/*
 * Renders one laser gun and applies its damage: every frame activeLaser circle-casts 20 units
 * along the local up axis against WhatToHit, ends the beam at the first hit and damages that
 * target every fifth frame. The beam end is written as point 2 of three line renderers and reused
 * to place the spark, the noise particles and their emission shape. Enabling plays the start
 * animation and effects; disabling hides them.
 */
using UnityEngine;

public class RazorController : MonoBehaviour
{
    public ParticleSystem partNoiseEffect;
    public ParticleSystem muzzleFlash;
    public Transform transformSpark;

    Transform m_transform;
    Transform transformNoiseEffect;

    LineRenderer laserRenderer;
    LineRenderer coreLaser;
    LineRenderer laserBeam;

    ParticleSystem.ShapeModule shapeModule;

    Animator laserAnimator;
    int hashStart;

    public LayerMask WhatToHit;

    int damage;

    private float exceptNoise = 1;
    Vector3 temp_target = Vector3.zero;
    Vector3 v3 = Vector3.zero;

    void Awake()
    {
        m_transform = transform;
        transformNoiseEffect = partNoiseEffect.transform;

        laserRenderer = GetComponent<LineRenderer>();
        // Children 3 and 4 must carry the core and beam LineRenderers.
        coreLaser = m_transform.GetChild(3).GetComponent<LineRenderer>();
        laserBeam = m_transform.GetChild(4).GetComponent<LineRenderer>();

        shapeModule = partNoiseEffect.shape;
        laserAnimator = GetComponent<Animator>();


        hashStart = Animator.StringToHash("StartLaser");
    }

    void OnEnable()
    {
        // Integer division of the shared damage that RazorWeapon sets before enabling this gun; 23
        // becomes 4.
        damage = GeneralData.BaseBulletDamageMainShip5/5;
        activeEffect();
    }

    void OnDisable()
    {
        deactivateEffect();
    }

    void Update()
    {
        activeLaser();
    }

    public void activeEffect()
    {
        laserAnimator.Play(hashStart, 0, 0);
        laserRenderer.enabled = true;
        coreLaser.enabled = true;
        laserBeam.enabled = true;
        transformSpark.gameObject.SetActive(true);
        muzzleFlash.gameObject.SetActive(true);
        muzzleFlash.Play();
        partNoiseEffect.Play();
    }

    public void deactivateEffect()
    {
        laserRenderer.enabled = false;
        coreLaser.enabled = false;
        laserBeam.enabled = false;
        transformSpark.gameObject.SetActive(false);
        partNoiseEffect.Stop();
        muzzleFlash.Stop();
    }

    public void activeLaser()
    {
        Vector2 end = m_transform.TransformPoint(Vector3.up * 20f);
        RaycastHit2D hit = Physics2D.CircleCast(m_transform.position, 0.15f, end - (Vector2)m_transform.position, Vector2.Distance(end,(Vector2)m_transform.position), WhatToHit);

        if (hit.collider != null)
        {
            end = hit.point;
            if (Time.frameCount % 5 == 0)
            {
                // Scaling by timeScale rounds damage to 0 while time is stopped; with damage 4 at
                // timeScale 0.5 each tick deals 2.
                hit.transform.GetComponent<HealthManager>().DecreaHealth(Mathf.RoundToInt(damage * Time.timeScale));
            }
        }
        v3 = m_transform.InverseTransformPoint(end);
        // Only the local y of the end is kept, so the beam stays on the gun's axis with x and z at
        // zero.
        temp_target.y = v3.y;

        laserRenderer.SetPosition(2, temp_target);
        coreLaser.SetPosition(2, laserRenderer.GetPosition(2));
        laserBeam.SetPosition(2, laserRenderer.GetPosition(2));
        transformSpark.localPosition = laserRenderer.GetPosition(2);

        transformNoiseEffect.localPosition = (laserRenderer.GetPosition(2) - laserRenderer.GetPosition(0)) / 2;

        shapeModule.scale = Vector3.up * (laserRenderer.bounds.size.y - exceptNoise) + Vector3.right * 0.5f;
    }
}
