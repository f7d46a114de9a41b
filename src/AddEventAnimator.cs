/*
 * Starts the particle system at index 0 or index 1, one per method.
 */
using UnityEngine;
using DG.Tweening;

public class AddEventAnimator : MonoBehaviour
{
	public ParticleSystem[] particles;

	void playEffectRight ()
	{
		particles [0].Play ();
	}

	void playEffectLeft ()
	{
		particles [1].Play ();
	}

}
