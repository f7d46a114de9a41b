/*
 * Serializable wrapper that holds one list of GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WaveOrbit
{
    public List <GameObject> orbit = new List<GameObject>(); 
}
