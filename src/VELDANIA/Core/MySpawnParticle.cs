using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Core
{
    /// <summary>
    /// A gun that emits pooled objects as particles, such as main ship 10's flames
    /// (FireBulletShip10, which hurt the enemies they touch). Play(duration) emits one every rate
    /// seconds for duration seconds. Each flies along the gun's up axis, turned by up to
    /// spreadAngle, and goes back to the pool after lifeTime unless a hit took it back sooner.
    /// </summary>
    public class MySpawnParticle : MonoBehaviour
    {
        public GameObject particlePrefab;
        public float rate = 0.05f;
        public float speed = 8f;
        public float lifeTime = 0.6f;
        public float spreadAngle = 10f;

        /// <summary>
        /// Live particles and the time each was emitted. A pooled object that comes back from a
        /// new Spawn gets its new time here.
        /// </summary>
        private Dictionary<GameObject, float> particles = new Dictionary<GameObject, float>();
        private List<GameObject> ended = new List<GameObject>();

        public void Play(float duration)
        {
            StartCoroutine(ieEmit(duration));
        }

        IEnumerator ieEmit(float duration)
        {
            float endTime = Time.time + duration;
            while (Time.time < endTime)
            {
                Quaternion rotation = transform.rotation * Quaternion.Euler(0, 0, Random.Range(-spreadAngle, spreadAngle));
                particles[SimplePool.Spawn(particlePrefab, transform.position, rotation)] = Time.time;
                yield return new WaitForSeconds(rate);
            }
        }

        void Update()
        {
            ended.Clear();
            foreach (KeyValuePair<GameObject, float> particle in particles)
            {
                if (!particle.Key.activeSelf)
                {
                    ended.Add(particle.Key);
                }
                else if (Time.time - particle.Value >= lifeTime)
                {
                    SimplePool.Despawn(particle.Key);
                    ended.Add(particle.Key);
                }
                else
                {
                    particle.Key.transform.position += particle.Key.transform.up * speed * Time.deltaTime;
                }
            }
            for (int i = 0; i < ended.Count; i++)
            {
                particles.Remove(ended[i]);
            }
        }

        /// <summary>
        /// A gun switched off takes its particles with it, so none is left hanging in the air. When
        /// the scene closes, particles may already be gone.
        /// </summary>
        void OnDisable()
        {
            foreach (GameObject particle in particles.Keys)
            {
                if (particle != null)
                {
                    SimplePool.Despawn(particle);
                }
            }
            particles.Clear();
        }
    }
}
