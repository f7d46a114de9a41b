using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class WaveOrbitTests
{
    [Fact]
    public void OrbitPlacesItsWaypointsByItsOwnScaleAndPositionWhenTheWaveWakes()
    {
        Engine.Reset();
        GameObject wave = Engine.NewPrefab("Wave");
        DOTweenPath path = wave.AddComponent<DOTweenPath>();
        path.wps = new List<Vector3> { new Vector3(2f, 1f, 5f), new Vector3(0f, -2f, 0f) };
        Orbit orbit = wave.AddComponent<Orbit>();
        orbit.MainOrbit = path;
        orbit.fixedSpeed = 4f;
        wave.transform.localScale = new Vector3(1.5f, 1f, 1f);
        wave.transform.localPosition = new Vector3(0f, 3f, 0f);

        Orbit spawned = Object.Instantiate(wave).GetComponent<Orbit>();

        Assert.Equal(new Vector3(3f, 4f, 0f), spawned.MainOrbit.wps[0]);
        Assert.Equal(new Vector3(0f, 1f, 0f), spawned.MainOrbit.wps[1]);
        Assert.Equal(4f, spawned.MainOrbit.duration);
        Assert.True(spawned.MainOrbit.isSpeedBased);
        Assert.Equal(new Vector3(2f, 1f, 5f), path.wps[0]);
    }
}
