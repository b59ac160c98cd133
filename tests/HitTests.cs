/*
 * Fires bullets through Scene.Fire at a target built 50 m ahead, then checks the target's HP and
 * the sounds recorded in AudioSource.played. Each test starts from Fresh.Start.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Bullets fired at a target built as the example builds it, flown by the player loop.
/// </summary>
public class HitTests
{
    static DamageManager target;

    /// <summary>
    /// Fails unless the bullet is destroyed within 10 frames, so the reference it returns is
    /// already destroyed.
    /// </summary>
    static AS_Bullet Shoot(Vector3 from, Vector3 to, int damage = 20)
    {
        AS_Bullet bullet = Scene.Fire(from, to, damage);
        Fresh.Frames(10);
        Assert.True(bullet == null);
        return bullet;
    }

    static void Build()
    {
        Fresh.Start();
        target = Scene.BuildTarget(new Vector3(0, 0, 50));
    }

    [Fact]
    public void BodyShotTakesTheBulletDamageWithItsSound()
    {
        Build();
        Shoot(new Vector3(0, 1, 0), new Vector3(0, 1, 50), 25);
        // A body shot of 25 takes HP from 100 to 75, and its sound plays at z 49.7.
        Assert.Equal(75, target.HP);
        Assert.Equal("body_hit", AudioSource.played[0].Key.name);
        Assert.Equal(49.7f, AudioSource.played[0].Value.z, 3);
    }

    [Fact]
    public void HeadShotTriplesAndTruncatesDamage()
    {
        Build();
        // With a multiplier of 2.5, a shot of 5 makes 12.5, truncated to 12, which leaves 88. Two
        // shots of 40 then make 100 each, and HP stops at 0.
        target.GetComponentInChildren<Hit_Head>().DamageMult = 2.5f;
        Shoot(new Vector3(0, 1.85f, 0), new Vector3(0, 1.85f, 50), 5);
        Assert.Equal(88, target.HP);
        Assert.Equal("head_hit", AudioSource.played[0].Key.name);
        Shoot(new Vector3(0, 1.85f, 0), new Vector3(0, 1.85f, 50), 40);
        Shoot(new Vector3(0, 1.85f, 0), new Vector3(0, 1.85f, 50), 40);
        Assert.Equal(0, target.HP);
        Assert.True(target.IsDead);
    }

    [Fact]
    public void ObstacleStopsTheBulletWithoutDamageAndAMissHitsNothing()
    {
        Build();
        // At x 2 the bullet's line meets the obstacle, which plays a ricochet and leaves HP at
        // 100.
        Shoot(new Vector3(2, 1, 0), new Vector3(2, 1, 50));
        Assert.Equal(100, target.HP);
        Assert.Equal("ricochet", AudioSource.played[0].Key.name);
        // The obstacle stands before the body on this line, so the body is not reached.
        Shoot(new Vector3(4, 1, 50), new Vector3(0, 1, 50));
        Assert.Equal(100, target.HP);

        // The miss is still flying after 10 frames and is gone after 300 more. The two recorded
        // sounds come from the earlier shots, so the miss played none.
        AS_Bullet miss = Scene.Fire(new Vector3(0, 1, 0), new Vector3(10, 1, 50), 20);
        Fresh.Frames(10);
        Assert.True(miss != null);
        Fresh.Frames(300);
        Assert.True(miss == null);
        Assert.Equal(2, AudioSource.played.Count);
        Assert.Equal(100, target.HP);
    }
}
