/*
 * Flies reward icons from their DOTween path waypoints to a UI destination and credits gems and
 * gold in slices as each icon lands. RunEffect starts the flights after the frame ends, and each
 * landing calls FlyDone. FlyDone counts down from six, pays a sixth of each total, pays the
 * remainder on the last landing and then despawns the object to the pool. Callers set
 * totalGoldAdded or totalGemAdded before calling RunEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GoldGemEffect : MonoBehaviour
{

    public RectTransform destination;
    public AnimationCurve _cuver;

    [HideInInspector]
    public int totalGoldAdded;
    [HideInInspector]
    public int totalGemAdded;
    private int totalChild;
    void Start()
    {

    }
    private void OnEnable()
    {
        // Reset on each enable because a pooled object is reused.
        totalChild = 6;
    }

    IEnumerator StartEffect()
    {
        // Waits for the end of the frame so the destination's position is read after layout.
        yield return new WaitForEndOfFrame();
        Vector3 destination_ws = destination.position;
        // The last child is not animated.
        for (int i = 0; i < transform.childCount -1; i++)
        {
            // Holds up to three waypoints from the child's path, offset by this object's position
            // and raised 10 units, followed by the destination as the fourth point.
            Vector3[] path = new Vector3[4];
            for (int j = 0; j < transform.GetChild(i).GetComponent<DOTweenPath>().wps.Count; j++)
            {
                path[j] = transform.GetChild(i).GetComponent<DOTweenPath>().wps[j] + transform.position 
                    + new Vector3(0, 10, 0);
            }
            path[3] = destination_ws;
            // Each flight lasts 1.3 seconds, plus or minus 0.3.
            transform.GetChild(i).DOPath(path, 1.3f + Random.Range(-0.3f, 0.3f), PathType.CatmullRom, PathMode.Full3D).SetEase(_cuver).OnComplete(FlyDone);
        }
        yield return null;
    }
    /// <summary>
    /// Kills the tweens and returns the icons to the origin, so the next spawn starts from the
    /// center.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            transform.GetChild(i).DOKill();
            transform.GetChild(i).localPosition = Vector3.zero;
        }
        StopAllCoroutines();
    }
    public void RunEffect()
    {
        StartCoroutine(StartEffect());
    }

    private void FlyDone()
    {
        // For example, with 100 gems each of the first five landings adds 100 / 6 = 16, and the
        // last adds 100 - 80 = 20, for a total of 100.
        totalChild--;
        if(totalGemAdded > 0)
        {
            AudioManager.instance.PlaySound(AudioConfig.GemEffect);
            SimplePool.Spawn(StaticFuntion._instance._particle_gem, destination.position, Quaternion.identity);
            if(totalChild > 0)
            {
                StaticFuntion.SetGem(totalGemAdded / 6);
            }
            else
            {
                StaticFuntion.SetGem(totalGemAdded - 5 * (totalGemAdded / 6));
                totalGemAdded = 0;
            }
            
        }
        if (totalGoldAdded > 0)
        {
            AudioManager.instance.PlaySound(AudioConfig.GoldEffect);
            SimplePool.Spawn(StaticFuntion._instance._particle_gold, destination.position, Quaternion.identity);
            if (totalChild > 0)
            {
                StaticFuntion.SetGold(totalGoldAdded / 6);
            }
            else
            {
                StaticFuntion.SetGold(totalGoldAdded - 5 * (totalGoldAdded / 6));
                totalGoldAdded = 0;
            }
        }
        if(totalChild == 0)
        {
            SimplePool.Despawn(gameObject);
        }
        

    }
}
