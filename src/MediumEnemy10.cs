/*
 * Runs an endless chain of attacks for an enemy with two flame guns. After a random pause,
 * DelayAttack picks one of five patterns. Each pattern sweeps the guns with DOTween rotations and
 * bursts their flame particles, then starts DelayAttack again. Child 2 of each gun is a warning
 * object shown when that gun fires. OnDisable breaks the chain, kills the tweens and zeroes both
 * gun rotations, so a pooled reuse starts at rest.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MediumEnemy10 : MonoBehaviour
{
    private float minRandom;
    private float maxRandom;
    public Transform[] Gun = new Transform[2];
    public ParticleSystem[] FireParticle = new ParticleSystem[2];
    private float lifeTimeFlame = 0.8f;
    /// <summary>
    /// This array is filled in Awake from child 2 of each Gun, so Gun must not hold more than two
    /// entries.
    /// </summary>
    private GameObject[] WarningGun = new GameObject[2];

    private void Awake()
    {
        for (int i = 0; i < Gun.Length; i++)
        {
            WarningGun[i] = Gun[i].GetChild(2).gameObject;
        }
    }

    private void OnEnable()
    {
        ResetFireRate();
        StartCoroutine(DelayAttack());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        Gun[0].DOKill();
        Gun[1].DOKill();
        Gun[0].localRotation = Quaternion.Euler(0, 0, 0);
        Gun[1].localRotation = Quaternion.Euler(0, 0, 0);
    }

    private void GunRotate(Transform _gunTranform, float TargetAngle)
    {
        // On completion the method calls itself with the negated angle, so the gun swings back and
        // forth every 2 seconds until its tweens are killed.
        _gunTranform.DORotate(new Vector3(0, 0, TargetAngle), 2f).OnComplete(() =>
        {
            GunRotate(_gunTranform, -TargetAngle);
        });
    }

    private void ActiveGun(int gunindex, float timeActive, float lifeTime)
    {
        WarningGun[gunindex].SetActive(true);

        // main is a struct handle onto the live module, so assigning through this copy still
        // changes the particle system.
        var FlameProperties = FireParticle[gunindex].main;
        // Unity rejects a duration change on a playing system, so a gun that is still flaming
        // keeps its earlier duration and lifetime.
        if (!FireParticle[gunindex].isPlaying)
        {
            FlameProperties.duration = timeActive;
            FlameProperties.startLifetime = lifeTime;
        }

        // The fire sound plays for the same timeActive as the flame.
        AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, timeActive, gameObject);
        FireParticle[gunindex].Play();
    }

    private IEnumerator AttackType1(int total_attack)
    {
        // Bursts of 0.5 seconds alternate between the guns every 0.3 seconds. With total_attack 4
        // this gives eight bursts over 2.4 seconds.
        for (int i = 0; i < total_attack; i++)
        {
            ActiveGun(0, 0.5f, lifeTimeFlame);
            yield return new WaitForSeconds(0.3f);
            ActiveGun(1, 0.5f, lifeTimeFlame);
            yield return new WaitForSeconds(0.3f);
        }
        StartCoroutine(DelayAttack());
    }

    private IEnumerator AttackType2()
    {
        // Each gun fires once for 1 second, 3 seconds apart, followed by another 3-second wait.
        ActiveGun(0, 1f, lifeTimeFlame);
        yield return new WaitForSeconds(3f);

        ActiveGun(1, 1f, lifeTimeFlame);
        yield return new WaitForSeconds(3f);

        StartCoroutine(DelayAttack());
    }

    private IEnumerator AttackType3()
    {
        Gun[0].DORotate(new Vector3(0, 0, -30f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, -30f), 0.5f);
        // The 0.55-second wait lets the 0.5-second aiming tween finish before the sweep tween
        // takes over.
        yield return new WaitForSeconds(0.55f);
        Gun[0].DORotate(new Vector3(0, 0, 30f), 2f);
        Gun[1].DORotate(new Vector3(0, 0, 30f), 2f);

        ActiveGun(0, 1f, lifeTimeFlame);
        ActiveGun(1, 1f, lifeTimeFlame);

        yield return new WaitForSeconds(2f);
        Gun[0].DORotate(new Vector3(0, 0, 0f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DelayAttack());
    }

    /// <summary>
    /// This mirrors AttackType3: the guns start at +30 degrees and sweep to -30 while firing, then
    /// return to 0.
    /// </summary>
    private IEnumerator AttackType4()
    {
        Gun[0].DORotate(new Vector3(0, 0, 30f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, 30f), 0.5f);
        yield return new WaitForSeconds(0.55f);
        Gun[0].DORotate(new Vector3(0, 0, -30f), 2f);
        Gun[1].DORotate(new Vector3(0, 0, -30f), 2f);

        ActiveGun(0, 1f, lifeTimeFlame);
        ActiveGun(1, 1f, lifeTimeFlame);

        yield return new WaitForSeconds(2f);
        Gun[0].DORotate(new Vector3(0, 0, 0f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DelayAttack());
    }

    private IEnumerator AttackType5(int totalLoop)
    {
        Gun[0].DORotate(new Vector3(0, 0, -40f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, 40f), 0.5f);
        yield return new WaitForSeconds(0.55f);

        int rotateback = 1;
        // The flame duration is totalLoop seconds, while the sweeps take 2 seconds each. With 3
        // loops, gun 0 goes to +40, -40, +40 over 6 seconds, and gun 1 moves opposite.
        ActiveGun(0, 1f * totalLoop, lifeTimeFlame);
        ActiveGun(1, 1f * totalLoop, lifeTimeFlame);

        for (int i = 0; i < totalLoop; i++)
        {
            Gun[0].DORotate(new Vector3(0, 0, 40 * rotateback), 2f);
            Gun[1].DORotate(new Vector3(0, 0, -40 * rotateback), 2f);
            yield return new WaitForSeconds(2f);
            rotateback = -rotateback;
        }

        Gun[0].DORotate(new Vector3(0, 0, 0f), 0.5f);
        Gun[1].DORotate(new Vector3(0, 0, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DelayAttack());
    }

    private IEnumerator DelayAttack()
    {
        yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));
        // The integer overload of Random.Range excludes the maximum, so this returns 1 to 5 and
        // every case can occur.
        int randomAttack = Random.Range(1, 6);
        switch (randomAttack)
        {
            case 1:
                StartCoroutine(AttackType1(4));
                break;

            case 2:
                StartCoroutine(AttackType2());
                break;

            case 3:
                StartCoroutine(AttackType3());
                break;

            case 4:
                StartCoroutine(AttackType4());
                break;

            case 5:
                StartCoroutine(AttackType5(3));
                break;
        }
    }

    /// <summary>
    /// Difficulty 0, 1 and 2 give pauses of 1.5–2, 1.2–1.5 and 0.7–1 seconds between attacks.
    /// </summary>
    private void ResetFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 1.5f;
                maxRandom = 2f;
                break;

            case 1:
                minRandom = 1.2f;
                maxRandom = 1.5f;
                break;

            case 2:
                minRandom = 0.7f;
                maxRandom = 1f;
                break;
        }
    }
}
