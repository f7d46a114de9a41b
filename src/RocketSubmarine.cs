/*
 * Moves a rocket out of its launcher and then steers it by the player's position. OnEnable tweens
 * the rocket to targetSpawn while tilting it by a whole-degree angle whose sign depends on which
 * side of the player it starts. When the move completes, the object is unparented and Homing
 * drives the rigidbody for timeHoming seconds with a turn rate that decays each frame. After that
 * the rocket flies straight and is destroyed five seconds later. Touching the player or support
 * ship deals BulletDamage, spawns a small explosion and destroys the object.
 */
using System.Collections;
using DG.Tweening;
using System;
using UnityEngine;

public class RocketSubmarine : MonoBehaviour
{
    Rigidbody2D myRigid;
    [SerializeField]
    float moveSpeed;
    [SerializeField]
    float startrotateSpeed;
    [SerializeField]
    float minrotateSpeed;
    [SerializeField]
    float timeHoming;

    [SerializeField]
    int BulletDamage;
    //spawn
    [SerializeField]
    AnimationCurve curveSpawn;
    [SerializeField]
    float durationSpawn;
    [SerializeField]
    float delayRotate;
    [SerializeField]
    float targetScale;
    [SerializeField]
    Transform rocket;
    [SerializeField]
    Transform targetSpawn;
    [SerializeField]
    AudioSource sound_launch;

    private void Awake()
    {
        myRigid = rocket.GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        StartSpawn();
    }

    private void OnDisable()
    {
        rocket.GetChild(0).gameObject.SetActive(false);
    }

    IEnumerator Homing()
    {
        float t_homing = timeHoming;
        float rotateSpeed = startrotateSpeed;
        
        // Subtracts 90 degrees from the rocket's current z angle, so the velocity along
        // rocket.right starts a quarter turn clockwise from the pre-launch heading.
        rocket.localRotation = Quaternion.Euler(0f, 0f, rocket.eulerAngles.z - 90f);
        rocket.GetComponent<SpriteRenderer>().enabled = false;
        rocket.GetChild(0).gameObject.SetActive(true);
        myRigid.velocity = rocket.right * moveSpeed;
        rocket.GetComponent<Collider2D>().enabled = true;
        sound_launch.Play();
        yield return new WaitForSeconds(0.3f);
        while (t_homing > 0)
        {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)rocket.position;
            point2Target.Normalize();

            // The z of this cross product is the sine of the angle between the direction to the
            // player and the heading. Its sign depends on which side the player is on, and it is
            // zero when the two line up or point opposite ways.
            float value = Vector3.Cross(point2Target, rocket.right).z;
            myRigid.angularVelocity = rotateSpeed * value;
            
            // Velocity is rebuilt each frame along the new heading, so speed stays at moveSpeed
            // and only direction changes.
            myRigid.velocity = rocket.right * moveSpeed;

            t_homing -= Time.deltaTime;
            if (rotateSpeed > minrotateSpeed)
            {
                // Decay is per frame, not per second: with startrotateSpeed 200 and minrotateSpeed
                // 80 the floor is reached after 60 frames, about one second at 60 fps.
                rotateSpeed -= 2f;
            }
            yield return null;

        }
        myRigid.angularVelocity = 0;

        yield return new WaitForSeconds(5f);
        Destroy(gameObject);

    }

    void StartSpawn()
    {
        float eulerz = 0f;
        if (transform.position.x > PlayerClient.instance.transform.position.x)
        {
            eulerz = UnityEngine.Random.Range(20, 25);
        }
        else
        {
            eulerz = UnityEngine.Random.Range(-25, -20);
        }

        // The tilt starts after delayRotate and ends together with the move at durationSpawn.
        rocket.DOLocalRotate(new Vector3(0f, 0f, eulerz), durationSpawn - delayRotate).SetDelay(delayRotate)
            .SetEase(Ease.Linear);
        rocket.DOLocalMove(targetSpawn.localPosition, durationSpawn, false)
            .SetEase(curveSpawn)
            .OnComplete(() =>
            {
                rocket.DOKill(false);
                // Mask interaction is cleared so the rocket renders normally outside any sprite
                // mask once it has risen.
                rocket.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                rocket.DOScale(new Vector3(targetScale, targetScale, 1f), 3f).SetEase(Ease.Linear);
                // Detaching from the parent lets the rocket keep its own course instead of
                // following the parent's motion.
                transform.parent = null;
                StartCoroutine(Homing());
            });
    }
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small", rocket.position);
            Destroy(gameObject);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small", rocket.position);
            Destroy(gameObject);
        }
    }
}
