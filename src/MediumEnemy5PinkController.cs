/*
 * Enemy that fires pooled bullets from two fire points in turn on a difficulty-based rhythm. Awake
 * picks the pause between pairs once, and OnEnable starts the shooting loop after a 1.5 s lead-in.
 * A small private pool keeps laser objects as children of this enemy. It reuses the first inactive
 * entry before it instantiates a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MediumEnemy5PinkController : MonoBehaviour
{
    private Transform m_transform;
    private WaitForSeconds wait4fire;
    // Expose in inspector
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private float limitAngle;
    [SerializeField]
    private Transform[] FirePoints;
    [SerializeField]
    private ParticleSystem[] muzzleFlashs;
    [SerializeField]
    private GameObject prefab_bullet;

    // Private Variable
    private Vector3 angle2bullet = Vector3.zero;
    private List<GameObject> laserPoolingList = new List<GameObject>();

    private void Awake()
    {
        m_transform = transform;
        // This is read only in Awake, so a pooled instance keeps the pause chosen when it was
        // first created. Difficulty 0, 1 and 2 give 3.5, 2.8 and 2 s.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                wait4fire = new WaitForSeconds(3.5f);
                break;
            case 1:
                wait4fire = new WaitForSeconds(2.8f);
                break;
            case 2:
                wait4fire = new WaitForSeconds(2f);
                break;
            default:
                break;
        }
    }

    private void OnEnable()
    {
        StartCoroutine(ienumShot());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator ienumShot()
    {
        var delay = new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            muzzleFlashs[0].Play();
            SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
            // On difficulty 2 one cycle is 0.3 s between the two shots plus 2 s, so a pair fires
            // every 2.3 s.
            yield return delay;
            
            muzzleFlashs[1].Play();
            SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
            yield return wait4fire;
        }
    }
    //pooling for laser -------------------------------
    private GameObject initLaserPool(GameObject _prefab)
    {
        GameObject _obj = Instantiate(_prefab);
        // Parenting to this enemy makes the lasers move with it.
        _obj.transform.parent = m_transform;
        _obj.SetActive(false);
        laserPoolingList.Add(_obj);
        return _obj;
    }

    private GameObject spawnLaserPool(GameObject _prefab, Vector3 _position, Quaternion _rotation)
    {
        GameObject _obj = null;
        if (laserPoolingList.Count == 0)
            _obj = initLaserPool(_prefab);
        else
        {
            for (int i = 0; i < laserPoolingList.Count; i++)
            {
                // activeSelf is used, so a laser that was switched on still counts as busy even
                // while this parent is inactive.
                if (!laserPoolingList[i].activeSelf)
                {
                    _obj = laserPoolingList[i];
                    break;
                }
            }

            // The prefab is used only when a new object has to be created. Reused entries keep
            // whatever prefab they were made from.
            if (_obj == null)
                _obj = initLaserPool(_prefab);
        }
        _obj.transform.position = _position;
        _obj.transform.rotation = _rotation;
        _obj.SetActive(true);
        return _obj;
    }
    //-------------------------------------------------
}
