using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void ASplittingBulletReusesDespawnedBulletsTurnedBeforeTheyWake()
    {
        Engine.Reset();
        GameObject bullet = Engine.NewPrefab("Bullet");
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<BaseBulletEnemy>();
        GameObject splitter = Engine.NewPrefab("Splitter");
        BulletSplit split = splitter.AddComponent<BulletSplit>();
        split.BulletSplitPrefab = bullet;
        split.timeSplit = 1f;
        split.totalSplit = 2;

        // One bullet, split in two after a second, each split again after another: 4 live.
        SimplePool.Spawn(splitter, Vector3.zero, Quaternion.identity);
        for (int i = 0; i < 150; i++) Engine.Step(1f / 60f);

        // The second split spawns 4 while 2 of the 3 earlier bullets lie despawned: 5 in all.
        Assert.Equal(5, Object.FindObjectsOfType<BaseBulletEnemy>(true).Length);
        BaseBulletEnemy[] live = Object.FindObjectsOfType<BaseBulletEnemy>();
        Assert.Equal(4, live.Length);
        foreach (BaseBulletEnemy b in live)
        {
            // BaseBulletEnemy reads transform.up in OnEnable: a reused bullet flies its new way.
            Vector2 velocity = b.GetComponent<Rigidbody2D>().velocity;
            Assert.Equal(b.transform.up.x * 9f, velocity.x, 3);
            Assert.Equal(b.transform.up.y * 9f, velocity.y, 3);
        }
    }
}
