using UnityEngine;

public class Ship5SupperWeapon : MonoBehaviour
{
    public float angleRotate;

    // Update is called once per frame
    void Update()
    {
        // The spin is scaled by timeScale so it halts while paused; it is per frame, so speed
        // depends on frame rate.
        transform.Rotate(0, 0, angleRotate * Time.timeScale);
    }
}
