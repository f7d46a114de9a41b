using UnityEngine;

public class AutoRotate : MonoBehaviour {

	public Vector3 deltaRotate;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The rotation is applied every frame, so it stops when timeScale is zero.
		transform.Rotate(deltaRotate*Time.timeScale);
	}
}
