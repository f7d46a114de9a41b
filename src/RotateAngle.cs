/*
 * Spins its object about Z by delta_angle degrees per frame, times timeScale.
 */
using UnityEngine;

public class RotateAngle : MonoBehaviour
{
    public float delta_angle;

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(0, 0, delta_angle * Time.timeScale);
    }
}
