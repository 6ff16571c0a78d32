/*
 * Checks the enemy scripts with this process as host and client 1 joined: a chaser, a wasp, a
 * turret, its laser and a sight line, each placed at the origin. The host's human stands at x -3
 * and the client's dog at x 5, so the host is the nearer player. A Wall-tagged box, 0.2 wide and 4
 * tall, placed between the origin and a player hides that player.
 */
using Enemies;
using StandIn;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
    private readonly Movements.Movements host;
    private readonly Movements.Movements client;

    /// <summary>The host's human at x -3 and the joined dog at x 5, each as tall as the sight rays' heights.</summary>
    public EnemyTests()
    {
        Network();
        Engine.ConnectClient(1);
        host = Player(0, human: true, x: -3);
        client = Player(1, human: false, x: 5);
        host.human.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
        client.dog.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
    }

    private static GameObject Wall(float x)
    {
        var wall = Make("Wall", x, 0, "Wall");
        Box(wall).size = new Vector2(0.2f, 4);
        return wall;
    }

    /// <summary>
    /// Each enemy gets an Animator as anim and a detection range of 10, enough to reach both
    /// players; the steering values default to mass 2, top speed 4 and force 2.
    /// </summary>
    private static T Enemy<T>(float mass = 2, float maxVelocity = 4, float maxForce = 2) where T : Behaviour, new()
    {
        var gameObject = Make("Enemy");
        var enemy = Set(gameObject.AddComponent<T>(), "anim", gameObject.AddComponent<Animator>());
        Set(enemy, "detection", 10f);
        Set(enemy, "Mass", mass);
        Set(enemy, "MaxVelocity", maxVelocity);
        return Set(enemy, "MaxForce", maxForce);
    }

    /// <summary>
    /// With no wall, the host 3 away is nearer than the dog 5 away, so the chaser moves left by
    /// 0.06 in two frames and turns to rotation.y 1, a half turn. With a wall at -1.5 hiding the
    /// host, it goes right toward the dog and faces y 0.
    /// </summary>
    [Theory]
    [InlineData(false, -0.06f, 1)]
    [InlineData(true, 0.06f, 0)]
    public void ChaserSeeksThePlayerItAloneSeesElseTheNearer(bool wallBeforeHost, float x, float facing)
    {
        if (wallBeforeHost)
        {
            Wall(-1.5f);
            host.transform.position = new Vector3(-4, 0);
        }
        var chaser = Enemy<ChaseAI>();
        // It starts turned away from the side it ends up facing.
        chaser.transform.rotation = Quaternion.Euler(0, 180 - 180 * facing, 0);
        Engine.Frames(2);

        Assert.Equal(x, chaser.transform.position.x, 4);
        Assert.Equal(facing, chaser.transform.rotation.y, 4);
        Assert.True(chaser.GetComponent<Animator>().GetBool("IsWalking"));
    }

    [Fact]
    public void ChaserStopsOutOfSightAndAfterABarkStaysStunned()
    {
        var chaser = Enemy<ChaseAI>();
        // The chaser gets its own box so that the bark trigger made below can overlap it.
        Box(chaser.gameObject);
        Engine.Frames(2);
        var walls = new[] { Wall(-1.5f), Wall(1.5f) };
        Engine.Frame();
        var stopped = chaser.transform.position;
        Assert.False(chaser.GetComponent<Animator>().GetBool("IsWalking"));

        // The bark is tagged Bark, named as a spawned clone and placed on the chaser. Once the
        // walls are off, both players are in sight again, yet the chaser must stay put and show
        // IsStunned.
        Box(Make("Woof(Clone)", stopped.x, 0, "Bark"), trigger: true);
        foreach (var wall in walls)
        {
            wall.SetActive(false);
        }
        Engine.Frames(3);
        Assert.Equal(stopped, chaser.transform.position);
        Assert.True(chaser.GetComponent<Animator>().GetBool("IsStunned"));
    }

    [Fact]
    public void WaspMovesOnlyWhileAPlayerWalks()
    {
        var wasp = Enemy<ChaseAI2>();
        wasp.transform.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Frames(3);
        Assert.Equal(Vector3.zero, wasp.transform.position);

        client.isWalking.Value = true;
        Engine.Frames(2);
        Assert.Equal(-0.06f, wasp.transform.position.x, 4);
        Assert.Equal(0, wasp.transform.rotation.y);
        Assert.True(wasp.GetComponent<Animator>().GetBool("IsWalking"));
    }

    [Fact]
    public void TurretOpensWhileItSeesAndFiresAfterThreeAndAHalfSeconds()
    {
        var turret = Make("Turret");
        var rock = turret.AddComponent<RockChange>();
        (rock.open, rock.close) = (new Sprite(), new Sprite());
        var sprite = turret.AddComponent<SpriteRenderer>();
        var shooting = turret.AddComponent<EnemyShooting>();
        shooting.pos = turret.transform;
        shooting.laser = Make("Laser", tag: "Laser");
        shooting.laser.SetActive(false);
        var frames = 0;
        // The 200-frame cap ends the loop if no laser ever appears. Until the first shot the
        // turret must keep the open sprite, since both players are in sight.
        while (!GameObject.Find("Laser(Clone)") && frames < 200)
        {
            Engine.Frame();
            frames++;
            Assert.Same(rock.open, sprite.sprite);
        }
        Assert.Equal(176, frames);
        Assert.Equal(new Vector3(0, 2), GameObject.Find("Laser(Clone)").transform.position);

        Wall(-1.5f);
        Wall(1.5f);
        // After 200 frames with both players behind walls, the turret shows the closed sprite, and
        // only one Laser-tagged object is found.
        Engine.Frames(200);
        Assert.Same(rock.close, sprite.sprite);
        Assert.Single(GameObject.FindGameObjectsWithTag("Laser"));
    }

    [Theory]
    [InlineData(false, -3)]
    [InlineData(true, 5)]
    public void LaserFliesAtThePlayerItAloneSeesElseTheNearer(bool wallBeforeHost, float targetX)
    {
        if (wallBeforeHost)
        {
            Wall(-1.5f);
        }
        var laser = Make("Laser(Clone)");
        var body = laser.AddComponent<Rigidbody2D>();
        laser.AddComponent<LaserScript>().force = 5;
        Engine.Frame();

        // The laser at the origin aims 1.5 above the chosen player. With no wall that is the host
        // at x -3, giving (-3, 1.5), scaled to length 5 by the force.
        Assert.Equal(new Vector2(targetX, 1.5f).normalized * 5, body.velocity);
    }

    [Fact]
    public void SightLineGoesToThePlayerInSightAndHidesWhenNoneIs()
    {
        var enemy = Make("Enemy");
        var line = Make("Line").AddComponent<LineRenderer>();
        line.gameObject.AddComponent<LineController>().enemy = enemy;
        // The line starts at (0.45, 1.5) for an enemy at the origin. It ends on the player in
        // sight: the host, then the dog once the host is walled off.
        Engine.Frame();
        Assert.True(line.enabled);
        Assert.Equal(new Vector3(0.45f, 1.5f), line.GetPosition(0));
        Assert.Equal(host.transform.position, line.GetPosition(1));

        Wall(-1.5f);
        Engine.Frame();
        Assert.Equal(client.transform.position, line.GetPosition(1));

        Wall(1.5f);
        Engine.Frame();
        Assert.False(line.enabled);
    }
}
