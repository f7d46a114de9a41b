/*
 * Scales the background to the screen shape, then sets each configured layer gliding endlessly
 * toward the first waypoint of its DOTween path. RandomEffectMap is a separate loop that plays one
 * of two map effects and then returns to a base effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BackGroundLoop : MonoBehaviour
{
    //Sprite & Obj
    private Sprite bg_sprite;
    public Animator effectMap2;
    public float DefaultScale;
    public float DefaultAspectRatio;
    public List<LayerMapData> ListLayer = new List<LayerMapData>();

    //========================
    void Start()
    {
        BackGroundMove();
    }

    //========================= Random Effect =========================
    IEnumerator RandomEffectMap()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2.0f, 3.0f));
            // Integer Random.Range(0, 2) yields only 0 or 1, so the default branch is never taken.
            switch (Random.Range(0,2))
            {
                case 0:
                    effectMap2.Play("EffectType2", 0, 0.0f);
                    break;
                case 1:
                    effectMap2.Play("EffectType3", 0, 0.0f);
                    break;
                default:
                    break;
            }
            yield return new WaitForSeconds(1.5f);
            effectMap2.Play("EffectType1", 0, 0.0f);
        }
    }

    //============================= Back Ground Move  With DOTween ==========================
    void BackGroundMove()
    {
        // Example: a camera aspect of 0.5625 over a DefaultAspectRatio of 0.5 gives 1.125, so a
        // DefaultScale of 2 becomes 2.25 on X and Y.
        float ScaleRate = Camera.main.aspect/ DefaultAspectRatio;
        transform.localScale = new Vector3(ScaleRate * DefaultScale, ScaleRate * DefaultScale, 1);
        for (int i = 0; i < ListLayer.Count; i++)
        {
            // SetSpeedBased makes the path's duration act as a speed, and SetLoops(-1) restarts
            // the move from its starting point each time it reaches the scaled waypoint.
            ListLayer[i].layerTransform.DOMove(ListLayer[i].layerOrbit.wps[0] * ScaleRate, ListLayer[i].layerOrbit.duration).SetSpeedBased().SetLoops(-1).SetEase(Ease.Linear);
        }
    }

    //============================ LAYER MAP CLASS ========================
    [System.Serializable]
    public class LayerMapData
    {
        public Transform layerTransform;
        /// <summary>
        /// Only the path's first waypoint and its duration are read.
        /// </summary>
        public DG.Tweening.DOTweenPath layerOrbit;
    }
}
