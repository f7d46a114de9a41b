using UnityEngine;

/// <summary>
/// A coin or gem dropped in the level (tag "coin" or "gem"). Several are spawned at one point, so
/// each first bursts out in its own direction, then falls down the screen. With the magnet booster
/// on, a coin near the player flies to it. PlayerClient.OnTriggerEnter2D credits realValue and
/// despawns it; one that leaves the bottom edge goes back to the pool.
/// </summary>
public class CoinManager : MonoBehaviour
{
    /// <summary>
    /// Gold (or gems) this pickup is worth; set per prefab, from the small coin to the large one.
    /// </summary>
    public int realValue = 1;

    [SerializeField] private float burstSpeed = 2f;
    [SerializeField] private float gravity = 4f;
    [SerializeField] private float maxFallSpeed = 3f;
    [SerializeField] private float magnetRadius = 3f;
    [SerializeField] private float magnetSpeed = 10f;

    private Vector3 velocity;

    void OnEnable()
    {
        velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-0.5f, 1f), 0) * burstSpeed;
    }

    void Update()
    {
        if (StaticVariable.bUsedMagnet && PlayerClient.instance != null
            && Vector2.Distance(transform.position, PlayerClient.instance.transform.position) < magnetRadius)
        {
            transform.position = Vector3.MoveTowards(transform.position, PlayerClient.instance.transform.position, magnetSpeed * Time.deltaTime);
            return;
        }

        // The sideways part of the burst dies out while the fall speeds up to its limit.
        velocity.x = Mathf.MoveTowards(velocity.x, 0, burstSpeed * Time.deltaTime);
        velocity.y = Mathf.Max(velocity.y - gravity * Time.deltaTime, -maxFallSpeed);
        transform.position += velocity * Time.deltaTime;

        if (transform.position.y < -GeneralData.ScreenRangeY - 1f)
        {
            SimplePool.Despawn(gameObject);
        }
    }
}
