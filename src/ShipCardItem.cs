using UnityEngine;

/// <summary>
/// A main-ship card pickup (tag "ShipCard"). PlayerClient credits one card of ship index through
/// CardShipManager.SetCardMainShip and then calls OnDecay, which takes the card off the field.
/// </summary>
public class ShipCardItem : MonoBehaviour
{
    /// <summary>
    /// Main-ship index of the card, the same index as the "cardmainship" prefs keys.
    /// </summary>
    public int index;

    public void OnDecay()
    {
        SimplePool.Despawn(gameObject);
    }
}
