using UnityEngine;

/// <summary>
/// A pickup dropped in the level (tag "item"): it drifts down the screen until the player touches
/// it, which PlayerClient.OnTriggerEnter2D handles by TypeOfItem, or until it leaves the bottom
/// edge and goes back to the pool.
/// </summary>
public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Each value is the item's index in GeneralData.ListItemPrefabs: weapons 0 to 4, tiny ships 5
    /// to 7 and 13 (GeneralData's idItemMainship and idItemTinyship), superpower 8, upgrade 9,
    /// health 10, shield 11, boom 12.
    /// </summary>
    public enum ItemType
    {
        weapon1,
        weapon2,
        weapon3,
        weapon4,
        weapon5,
        tiny1,
        tiny2,
        tiny3,
        superpower,
        upgrade,
        health,
        shield,
        boom,
        tiny4
    }

    public ItemType TypeOfItem;

    /// <summary>
    /// A shield item with this flag starts the shield at once instead of adding a charge.
    /// </summary>
    public bool autoShield;

    [SerializeField] private float speed = 1.5f;

    void Update()
    {
        transform.position += Vector3.down * speed * Time.deltaTime;
        if (transform.position.y < -GeneralData.ScreenRangeY - 1f)
        {
            SimplePool.Despawn(gameObject);
        }
    }
}
