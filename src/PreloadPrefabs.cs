/*
 * Only the first scene that loads this component warms SimplePool: it spawns and then despawns
 * totalPreload copies of each listed prefab. That scene also instantiates each DontDestroyPrefabs
 * entry once and asks RemoteConfigWrapper to fetch the game config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadPrefabs : MonoBehaviour
{
    [SerializeField]
    GameObject[] DontDestroyPrefabs;

    /// <summary>
    /// Static, so it survives scene loads and later copies skip all setup.
    /// </summary>
    public static bool firstLoading = true;

    private void Awake()
    {
        if (PreloadPrefabs.firstLoading)
        {
            PreloadPrefabs.firstLoading = false;
            this.PreloadAllPrefabs();
            for (int i = 0; i < this.DontDestroyPrefabs.Length; i++)
            {
                Instantiate(this.DontDestroyPrefabs[i]);
            }
            RemoteConfigWrapper.Instance.fetchGameConfig();
        }
    }

    public List<prefabsdata> ListPrefabs = new List<prefabsdata>();

    private void PreloadAllPrefabs()
    {
        for (int i = 0; i < ListPrefabs.Count; i++)
        {
            GameObject[] array = new GameObject[ListPrefabs[i].totalPreload];
            for (int j = 0; j < ListPrefabs[i].totalPreload; j++)
            {
                // Every copy is spawned before any is despawned, so totalPreload objects exist at
                // once before returning to the pool.
                array[j] = SimplePool.Spawn(ListPrefabs[i].prefabs, Vector3.zero, Quaternion.identity);
            }
            for (int k = 0; k < ListPrefabs[i].totalPreload; k++)
            {
                SimplePool.Despawn(array[k]);
            }
        }
    }

    [Serializable]
    public class prefabsdata
    {
        public GameObject prefabs;
        public int totalPreload;
    }
}
