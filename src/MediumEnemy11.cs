/*
 * Enemy that turns toward the player, within 30 degrees either side, and fires missiles from two
 * fire points. Each fire point's children act as aim lines. Every cycle, SetOrientLine gives them
 * random angles from four bands and shows them as a warning. After 0.8 s the lines are hidden and
 * a missile spawns on each one, alternating left and right 0.05 s apart. The pause between cycles
 * depends on difficulty. The lines are shuffled after aiming, so the firing order changes from
 * cycle to cycle.
 */
using UnityEngine;
using System.Collections;

public class MediumEnemy11 : MonoBehaviour
{
     //fire
    public Transform[] FirePoints; //[0] [1] => left , right fire
    public GameObject prefab_missile;

    //line
    Transform[] leftOrientLines;
    Transform[] rightOrientLines;

    float[] angleOrients;

    //effect
    WaitForSeconds delay;

    Transform m_transform;

    //trace
    Transform m_player;
    Vector3 angle2bullet = Vector3.zero;
    float rotateSpeed = 0.8f;
    Vector3 angle2point = Vector3.zero;

    public AudioSource warningSound;
    public AudioSource missileSound;

    void Awake()
    {
        m_transform = transform;
        // PlayerClient.instance must already exist when this Awake runs.
        m_player = PlayerClient.instance.transform;
        leftOrientLines = new Transform[FirePoints[0].childCount];
        rightOrientLines = new Transform[FirePoints[1].childCount];
        for (int i = 0; i < FirePoints[0].childCount; i++)
        {
            leftOrientLines[i] = FirePoints[0].GetChild(i);
        }

        for (int i = 0; i < FirePoints[1].childCount; i++)
        {
            rightOrientLines[i] = FirePoints[1].GetChild(i);
        }
    }

    void Update()
    {
        if (m_player != null)
        {
            {
                // This is the direction from the player to the enemy. Subtracting 90 lines the up
                // axis up with it, so the enemy's down side faces the player. For a player
                // straight below, atan2 gives 90 and z becomes 0.
                angle2point = m_transform.position - m_player.position;
                angle2point.Normalize();
                angle2bullet = new Vector3(0f, 0f, (Mathf.Atan2(angle2point.y, angle2point.x) * Mathf.Rad2Deg) - 90);
                // Turning is limited to 30 degrees either side of upright.
                angle2bullet.z = Mathf.Clamp(angle2bullet.z, -30f, 30f);
                // Moves only a 0.8 * deltaTime fraction of the way each frame, so the enemy eases
                // toward the target instead of snapping.
                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(angle2bullet), rotateSpeed * Time.deltaTime);
            }
        }
        else
        {
            // Fetches the player again on any frame where the reference is missing.
            m_player = PlayerClient.instance.transform;
        }
    }

    void OnEnable()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                delay = new WaitForSeconds(3f);
                break;
            case 1:
                delay = new WaitForSeconds(2f);
                break;
            case 2:
                delay = new WaitForSeconds(1f);
                break;
            default:
                delay = new WaitForSeconds(2f);
                break;
        }
        // delay is chosen before the coroutine starts; threadFire waits on it at the end of every
        // cycle.
        StartCoroutine(threadFire());

    }

    void OnDisable()
    {
        DisableAllLine();
        StopAllCoroutines();
    }

    IEnumerator threadFire()
    {
        WaitForSeconds wait4fire = new WaitForSeconds(0.8f);
        WaitForSeconds fireRate = new WaitForSeconds(0.05f);
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            SetOrientLine();
            yield return wait4fire;
            DisableAllLine();
            for (int i = 0; i < leftOrientLines.Length; i++)
            {
                // The sound is restarted only if it has stopped, so rapid shots don't keep cutting
                // it off.
                if (missileSound.isPlaying == false)
                {
                    missileSound.Play();
                }
                SimplePool.Spawn(prefab_missile, leftOrientLines[i].position, leftOrientLines[i].rotation);
                yield return fireRate;
                if (!missileSound.isPlaying)
                {
                    missileSound.Play();
                }

                SimplePool.Spawn(prefab_missile, rightOrientLines[i].position, rightOrientLines[i].rotation);
                yield return fireRate;
            }
            warningSound.Play();
            yield return delay;
        }
    }

    void SetOrientLine()
    {
        // GetAngles returns exactly four values, so each side can have at most four lines. The
        // bands keep at least 5 degrees between neighbouring lines and 10 degrees around the
        // centre.
        angleOrients = new float[leftOrientLines.Length];
        angleOrients = GetAngles();
        for (int i = 0; i < leftOrientLines.Length; i++)
        {
            leftOrientLines[i].localRotation = Quaternion.Euler(0, 0, angleOrients[i]);
            leftOrientLines[i].gameObject.SetActive(true);
        }

        // New angles are drawn so the right side does not copy the left.
        angleOrients = GetAngles();
        for (int i = 0; i < rightOrientLines.Length; i++)
        {
            rightOrientLines[i].localRotation = Quaternion.Euler(0, 0, angleOrients[i]);
            rightOrientLines[i].gameObject.SetActive(true);
        }

        // Shuffling after aiming changes only the order in which lines fire, not the angles shown.
        Shuffle(leftOrientLines);
        Shuffle(rightOrientLines);
    }

    void DisableAllLine()
    {
        // The loop is bounded by the left array but also indexes the right one, so both sides are
        // expected to have the same number of lines.
        for (int i = 0; i < leftOrientLines.Length; i++)
        {
            leftOrientLines[i].gameObject.SetActive(false);
            rightOrientLines[i].gameObject.SetActive(false);
        }
    }

    float[] GetAngles()
    {
        float[] f = new float[4];

        f[0] = Random.Range(-45f, -30f);
        f[1] = Random.Range(-25f, -5f);
        f[2] = Random.Range(5f, 25f);
        f[3] = Random.Range(30f, 45f);

        return f;
    }

    private void Shuffle(Transform[] array)
    {
        int n = array.Length;
        // For each element in the array, Swap it with another random element.
        // i.e. a random permutation.
        for (int i = n - 1; i > 0; i--)
        {
            // Fisher–Yates shuffle: the integer Random.Range excludes its upper bound, so j falls
            // in 0..i.
            int j = Random.Range(0, i + 1);
            Transform temp = array[j];
            array[j] = array[i];
            array[i] = temp;
        }
    }
}
