/*
 * Laser beam stretched from StartGameObject to an enemy held at IndexInOrbit in one orbit of the
 * current wave. It waits each frame until that slot exists, then attaches to the start object and
 * sets its length and angle once. After that it watches the end object and despawns itself when
 * that object goes inactive. If the start object goes inactive before the slot exists, the beam
 * also despawns.
 */
using System.Collections;
using System.Collections.Generic;
using DataXMl;
using UnityEngine;

public class LaserConnect : MonoBehaviour 
{
    [HideInInspector]
	public GameObject StartGameObject;
    [HideInInspector]
    public GameObject EndGameObject;
    [HideInInspector]
    public int OrbitConnect;
    [HideInInspector]
    public int IndexInOrbit;

    private OrbitData _orbitdata;

	void OnEnable()
	{
		// A reused beam starts unparented, since SetPosLaser reparents it to StartGameObject
		// later.
		transform.parent = null;
	}

    public void StartCoroutineSetPos(WaveData currentWave)
    {
        _orbitdata = currentWave.orbits[OrbitConnect];
        StartCoroutine(SetPosLaser());
    }

    IEnumerator SetPosLaser()
    {
        while (true)
        {
            // The slot exists once Count − 1 ≥ IndexInOrbit; for example, index 2 needs at least 3
            // enemies in the orbit.
            if (_orbitdata.enemyInOrbit.Count - 1 >= IndexInOrbit)
            {
                EndGameObject = _orbitdata.enemyInOrbit[IndexInOrbit];

                transform.parent = StartGameObject.transform;
                transform.localPosition = Vector3.zero;
                // The y scale is set to the world distance between the two objects, which
                // stretches the beam along its local y axis.
                transform.localScale = new Vector3(1, Vector2.Distance(StartGameObject.transform.position, EndGameObject.transform.position), 1);
                transform.rotation = Quaternion.Euler(0, 0, StaticFuntion.GetAngle2Vector(StartGameObject.transform.position,EndGameObject.transform.position) - 90);

                // Length and angle are set only once. Afterwards the beam follows StartGameObject
                // as its child but is not stretched again.
                break;
            }
            else
                if (!StartGameObject.activeSelf)
                {
                transform.parent = null;
                SimplePool.Despawn(gameObject);
                }
            yield return null;
        }

        while (true)
        {
            if (!EndGameObject.activeSelf)
            {
                transform.parent = null;
                SimplePool.Despawn(gameObject);
            }

            yield return null;
        }
    }

	void OnDisable()
	{
		StopAllCoroutines ();
		// The ends are cleared so a reused beam keeps nothing from its last use.
		StartGameObject = null;
        EndGameObject = null;
    }
}
