/*
 * Component whose only handler, OnDisable, does nothing.
 */
using UnityEngine;
using VELDANIA.App.Enemys;
using VELDANIA.App.Enemys.Base;

public class ElectricBunker : MonoBehaviour {

	void OnDisable()
	{
	}
}
