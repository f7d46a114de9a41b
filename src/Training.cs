/*
 * Runs a scripted first-game tutorial that points a hand at the screen, then the shield button,
 * then the bomb button. Awake sets the static instance only when the tutorial is unfinished and
 * difficulty is Normal, so other code can test Training.instance for null. StartTraining launches
 * step 1 and a tap watcher, and the first tap starts step 2, which grants a free shield. Step 3
 * and TrainDone are public and started from outside. The steps wait in real time so slow motion
 * does not stretch them, and TrainDone saves traindone so later runs skip the tutorial.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using System.Collections;

public class Training : MonoBehaviour
{
	public static Training instance;

	public Transform Hand;
	public Transform pos_Shield;
	public Transform pos_Bomb;

	public DOTweenPath training_path1, training_path2, training_path3;
	public GameObject LockCanvas;

	Transform player_transform;

	Coroutine coroutine_step1;
	Coroutine coroutine_step2;
	Coroutine coroutine_step3;

	Animator Hand_Animator;

	public Button bt_pause;

	void Awake()
	{
		if (PlayerPrefs.GetInt("traindone") == 0 && StaticVariable.Choose_difficultly == 0)
			instance = this;
        else
			instance = null;
		// firstPlay is cleared whichever branch ran.
		StaticVariable.firstPlay = false;
	}

	void Start()
	{
		Hand_Animator = Hand.GetComponent<Animator>();
	}

	public void StartTraining()
	{
		bt_pause.interactable = false;
		pos_Bomb.GetComponent<Button>().interactable = false;
		pos_Shield.GetComponent<Button>().interactable = false;

		coroutine_step1 = StartCoroutine(TrainingStep1());
		StartCoroutine(CheckPlayerTapToScreen());
	}

	IEnumerator TrainingStep1()
	{
		yield return new WaitForSecondsRealtime(1.5f);
		LockTouch();
		pos_Bomb.GetComponent<Button>().interactable = false;
		pos_Shield.GetComponent<Button>().interactable = false;

		Hand_Animator.Play("Hand_Move", 0, 0f);
	}

	void StartTrainingStep2()
	{
		// A tap during step 1's 1.5 s wait stops it here, before it locks touch or plays the hand
		// animation.
		StopCoroutine(coroutine_step1);

		coroutine_step2 = StartCoroutine(TrainingStep2());
	}

	IEnumerator TrainingStep2()
	{
		pos_Bomb.GetComponent<Button>().interactable = false;

		Hand.gameObject.SetActive(false);
		yield return new WaitForSecondsRealtime(4f);
		LockTouch();
		PlayerClient.instance.SetFreeShield();
		Hand.position = pos_Shield.position;

		yield return new WaitForSecondsRealtime(1f);
		Hand.gameObject.SetActive(true);

		Hand_Animator.Play("Hand_Click", 0, 0f);
	}

	public void StartTrainingStep3()
	{
		// coroutine_step2 stays null until the first tap, so it is checked before stopping.
		if(coroutine_step2 != null)
			StopCoroutine(coroutine_step2);

		coroutine_step3 = StartCoroutine(TrainingStep3());
	}

	IEnumerator TrainingStep3()
	{
		pos_Shield.GetComponent<Button>().interactable = false;

		UnlockTouch();
		Hand.gameObject.SetActive(false);

		yield return new WaitForSecondsRealtime(5f);
		LockTouch();
		PlayerClient.instance.SetFreeBomb();
		Hand.position = pos_Bomb.position;
		Hand.gameObject.SetActive(true);
		Hand_Animator.Play("Hand_Click", 0, 0f);
	}

	IEnumerator CheckPlayerTapToScreen()
	{
		while(true)
		{
			// Checked once per frame; mouse button 0 also reports the first touch on mobile.
			if(Input.GetMouseButtonDown(0))
			{
				UnlockTouch();
				StartTrainingStep2();
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Passes false into OnSlowMotion, shows the blocking canvas and disables the player's touch
	/// control; UnlockTouch undoes all three.
	/// </summary>
	void LockTouch()
	{
		PlayerTouchControl.instance.OnSlowMotion(false);
		LockCanvas.SetActive(true);
		PlayerClient.instance.GetComponent<PlayerTouchControl>().enabled = false;
	}

	void UnlockTouch()
	{
		PlayerTouchControl.instance.OffSlowMotion();
		LockCanvas.SetActive(false);
		PlayerClient.instance.GetComponent<PlayerTouchControl>().enabled = true;
	}

	public void TrainDone()
	{
		StartCoroutine(coroutineTrainDone());
	}

	IEnumerator coroutineTrainDone()
	{
		PlayerPrefs.SetInt("traindone", 1);

		if (coroutine_step3 != null)
			StopCoroutine(coroutine_step3);
		
		instance = null;
		bt_pause.interactable = true;
		Hand.gameObject.SetActive(false);
		UnlockTouch();
		// This wait uses scaled time, unlike the steps.
		yield return new WaitForSeconds(3f);
		PlayerClient.instance.CheckShieldBomb();
	}
}
