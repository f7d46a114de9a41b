/*
 * Activates the child matching the saved QualityGraphic setting, which counts from 1.
 */
using UnityEngine;

public class SetBackgroundQuality : MonoBehaviour
{
    void Start()
    {
        var ss = transform.GetChild(PlayerPrefs.GetInt("QualityGraphic") - 1).gameObject;

            ss.SetActive(true);
    }
}
