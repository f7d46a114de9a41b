using UnityEngine;

/// <summary>
/// The rescue box GeneralData.SpawnRescueBox drops into a level at the wave's timeSpawnBox times,
/// above the top edge or just past a side: it drifts down (and in from a side) until the player
/// touches it, which gives the player a help box (PlayerClient.AddHelpBox, used from the help-box
/// button), or until it leaves the bottom edge and goes back to the pool.
/// </summary>
public class RescueBox : MonoBehaviour
{
    [SerializeField] private float speed = 1.5f;

    private Vector3 direction;

    void OnEnable()
    {
        // A box that enters from a side also drifts toward the middle, 45 degrees down.
        direction = Vector3.down;
        if (Mathf.Abs(transform.position.x) > GeneralData.ScreenRangeX)
        {
            direction = (Vector3.down + Vector3.left * Mathf.Sign(transform.position.x)).normalized;
        }
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
        if (transform.position.y < -GeneralData.ScreenRangeY - 1f)
        {
            SimplePool.Despawn(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(Tags.player))
        {
            PlayerClient.instance.AddHelpBox();
            SimplePool.Despawn(gameObject);
        }
    }
}
