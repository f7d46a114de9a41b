using System.Collections;
using UnityEngine;

/// <summary>
/// One lightning bolt of weaponlightning: its line is stretched from begin to target every frame,
/// so it stays on both ends while they move, and after lifeTime the bolt goes back to the pool.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class thunderfollow : MonoBehaviour
{
    [HideInInspector]
    public Transform begin;
    [HideInInspector]
    public Transform target;

    public float lifeTime = 0.3f;

    private LineRenderer line;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    void OnEnable()
    {
        StartCoroutine(lifeTimeCountDown());
    }

    void LateUpdate()
    {
        // An end destroyed during the bolt's short life leaves the line where it was.
        if (begin == null || target == null)
        {
            return;
        }
        line.SetPosition(0, begin.position);
        line.SetPosition(1, target.position);
    }

    IEnumerator lifeTimeCountDown()
    {
        yield return new WaitForSeconds(lifeTime);
        SimplePool.Despawn(gameObject);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
