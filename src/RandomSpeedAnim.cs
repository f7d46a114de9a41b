/*
 * Gives the attached Animator a random speed from 0.5 to 1.
 */
using UnityEngine;

public class RandomSpeedAnim : MonoBehaviour 
{
    Animator m_anim;

    void Awake()
    {
        m_anim = GetComponent<Animator>(); 
    }

    void RandomSpeed()
    {
        m_anim .speed = Random.Range(0.5f, 1f);
    }


}
