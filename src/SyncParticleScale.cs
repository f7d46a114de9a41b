/*
 * Offsets parent scaling on enable. Plain objects take their world scale as local scale. Objects
 * with a RectTransform are rescaled at the end of the frame from the scale recorded in Awake, and
 * get that scale back on disable.
 */
using UnityEngine;
using System.Collections;
using VELDANIA.Common.Utils;
/// <summary>
/// Set particle scale baseed on current canvas scale.
/// Used for object has ParticleSystem in canvas.
/// </summary>
public class SyncParticleScale : MonoBehaviour {

    bool isUIobject;
    private Vector3 defLocalScale;
    const float def_canvasScale = 0.0052083335f;
    void Awake() {
        if (GetComponent<RectTransform>() != null) {
            isUIobject = true;
            defLocalScale = transform.localScale;
        }
    }
    void OnEnable() {
        if (!isUIobject)
            transform.localScale = transform.lossyScale;
        else
            StartCoroutine(iedelayScale());
    }
    void OnDisable() {
        if (isUIobject) {
            transform.localScale = defLocalScale;
            StopAllCoroutines();
        }
    }
    IEnumerator iedelayScale() {
        yield return new WaitForEndOfFrame();
        // The factor is lossyScale.x divided by def_canvasScale: equal values leave defLocalScale
        // unchanged, and twice as large doubles it.
        transform.localScale = defLocalScale * (transform.lossyScale.x / def_canvasScale);
    }
}
