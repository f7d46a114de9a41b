/*
 * Turns a laser off by stopping its muzzle particle system and hiding the laser line object.
 */
using UnityEngine;

namespace Boss4.Manager
{
    public class Boss4_AutoDisable : MonoBehaviour
    {
        public ParticleSystem muzzle;
        public GameObject LaserLine;
        void DisableLaser()
        {
            muzzle.Stop();
            LaserLine.SetActive(false);
        }
    }
}
