/*
 * Copies the parent's local scale once, a frame after each enable; later changes to the parent are
 * not followed.
 */
using System.Collections;
using UnityEngine;

public class ParticleScaleWithParent : MonoBehaviour
{
    public Transform parent;

    private void OnEnable()
    {
        StartCoroutine(ResizeParticle());
    }

    IEnumerator ResizeParticle()
    {
        yield return null;
        transform.localScale = parent.localScale;
    }
}
