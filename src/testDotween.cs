/*
 * Moves the object endlessly along its DOTweenPath waypoints, one 10-second Catmull-Rom lap per
 * loop.
 */
using UnityEngine;
using DG.Tweening;

public class testDotween : MonoBehaviour
{
	DOTweenPath _path;

	private void Start()
	{
		_path = GetComponent<DOTweenPath>();

		transform.DOPath(_path.wps.ToArray(), 10, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLoops(-1).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0));
	}
}
