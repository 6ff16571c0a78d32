/*
 * Checks Movements, Barking and the host's level and connection rules, with this process as host
 * and client 1 joined. Players come from World.Player with their human and dog children.
 * Engine.Frame runs a host frame and FrameAsClient runs one as the joined client. The constructor
 * applies the Zone 1 load before subscribing to sceneLoaded, so loads records only the loads a
 * test causes.
 */
using System.Collections.Generic;
using System.IO;
using StandIn;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : World
{
    private readonly List<string> loads = new List<string>();

    public PlayerTests()
    {
        Network();
        Engine.ConnectClient(1);
        SceneManager.LoadScene("Zone 1", LoadSceneMode.Single);
        Engine.Frame();
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    [Fact]
    public void WalkSetsVelocityAnimationAndFacing()
    {
        var player = Player(0, human: true);
        // Axes (-1, 0.5) give velocity (-2, 1), twice the input. Moving left turns both beings to
        // rotation.y 1, a half turn.
        Engine.SetAxis("Horizontal", -1);
        Engine.SetAxis("Vertical", 0.5f);
        Engine.Frame();
        Assert.Equal(new Vector2(-2, 1), player.GetComponent<Rigidbody2D>().velocity);
        Assert.True(player.isWalking.Value);
        Assert.True(player.human.GetComponent<Animator>().GetBool("isWalking"));
        Assert.True(player.dog.GetComponent<Animator>().GetBool("isWalking"));
        Assert.Equal(1, player.human.transform.rotation.y, 5);
        Assert.Equal(1, player.dog.transform.rotation.y, 5);

        Engine.SetAxis("Horizontal", 1);
        Engine.Frame();
        Assert.Equal(0, player.human.transform.rotation.y);
        Assert.Equal(new Vector3(-0.04f, 0.02f), player.transform.position);
    }

    [Theory]
    [InlineData("PauseMenu", false)]
    [InlineData(null, true)]
    public void WalkIgnoresInputOnMenusAndWhileFrozen(string menu, bool frozen)
    {
        // Either an additive PauseMenu scene or the flag a set to true must make the player ignore
        // the axis for both frames.
        if (menu != null)
        {
            SceneManager.LoadScene(menu, LoadSceneMode.Additive);
        }
        var player = Player(0, human: true);
        player.a = frozen;
        Engine.SetAxis("Horizontal", 1);
        Engine.Frames(2);

        Assert.Equal(Vector2.zero, player.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Vector3.zero, player.transform.position);
    }

    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 0)]
    [InlineData(false, 1)]
    [InlineData(true, 1)]
    public void MenuShowsTheBeingEachPlayerHasOnEitherPeer(bool asClient, int clientBeing)
    {
        // Menu replaces Zone 1 at the next frame. Each player's hidden being is switched on first,
        // so the spawn has to turn it off again.
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
        var host = Player(0, human: true);
        var client = Set(Player(1, human: false), "clientBeing", new NetworkVariable<int>(clientBeing));
        host.dog.SetActive(true);
        client.human.SetActive(true);
        if (asClient)
        {
            Engine.FrameAsClient();
            Engine.SpawnAsClient(host.GetComponent<NetworkObject>());
            Engine.SpawnAsClient(client.GetComponent<NetworkObject>());
        }
        else
        {
            Engine.Frame();
            host.GetComponent<NetworkObject>().Spawn();
            client.GetComponent<NetworkObject>().Spawn();
        }

        var (shown, hidden) = clientBeing == 0 ? (client.dog, client.human) : (client.human, client.dog);
        // The hidden being goes to layer 2, which Physics2D.Raycast skips.
        Assert.True(host.human.activeSelf && !host.dog.activeSelf && host.dog.layer == 2);
        Assert.True(shown.activeSelf && !hidden.activeSelf && hidden.layer == 2);
        Assert.Equal(clientBeing == 1 && !asClient, client.isHuman.Value);
        // Each process moves one player: the host places the host's player at (-4.75, -1.21), and
        // the client places client 1's player at (5.17, -1.21).
        Assert.Equal(asClient ? Vector3.zero : new Vector3(-4.75f, -1.21f), host.transform.position);
        Assert.Equal(asClient ? new Vector3(5.17f, -1.21f) : Vector3.zero, client.transform.position);
    }

    [Theory]
    [InlineData(null, 0, 0)]
    [InlineData("Wall", 2, 1.2f)]
    [InlineData("Void", 7.5f, 1.5f)]
    public void HostGrabsTheDogAndThrowsItWhenThePathIsClear(string obstacle, float x, float y)
    {
        var host = Player(0, human: true);
        var client = Player(1, human: false, x: 5);
        Box(host.human, trigger: true);
        if (obstacle != null)
        {
            Box(Make(obstacle, x, y, obstacle));
        }
        Engine.Frame();
        // With the dog 5 away, the first Q grabs nothing. Once the dog is moved onto the human's
        // trigger box, the next Q grabs it, makes the dog's collider a trigger and holds the dog
        // at (0, 4).
        Engine.Press(KeyCode.Q);
        Engine.Frame();
        Assert.False(host.grab || client.isGrabbed.Value);

        client.transform.position = Vector3.zero;
        Engine.Frame();
        Engine.Press(KeyCode.Q);
        Engine.Frame();
        Engine.FrameAsClient();
        Assert.True(host.grab && client.isGrabbed.Value);
        Assert.True(client.dog.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(new Vector3(0, 4), client.transform.position);

        Engine.Frame();
        Engine.FrameAsClient();
        // The third Q throws. On a clear path the dog lands at (7, 0) and is let go. A Wall at (2,
        // 1.2) or a Void at (7.5, 1.5) makes canThrow false and keeps the dog held at (0, 4).
        Engine.Press(KeyCode.Q);
        Engine.Frame();
        Engine.FrameAsClient();
        Engine.Frame();

        Assert.Equal(obstacle == null, client.canThrow.Value);
        Assert.Equal(obstacle == null ? new Vector3(7, 0) : new Vector3(0, 4), client.transform.position);
        Assert.Equal(obstacle != null, client.isGrabbed.Value);
        if (obstacle == null)
        {
            Assert.False(client.isThrowed.Value);
        }
    }

    [Fact]
    public void EscapeOpensThePauseMenuUnlessGrabbing()
    {
        var player = Player(0, human: true);
        player.grab = true;
        // While grabbing, Escape loads nothing, so only Zone 1 counts. The second frame is where a
        // queued load would apply.
        Engine.Press(KeyCode.Escape);
        Engine.Frames(2);
        Assert.Equal(1, SceneManager.sceneCount);

        player.grab = false;
        Engine.Press(KeyCode.Escape);
        Engine.Frames(2);
        Assert.Equal("PauseMenu", SceneManager.GetSceneAt(1).name);
    }

    [Theory]
    [InlineData(4, 5)]
    [InlineData(10, 10)]
    public void HostResetsAndSkipsTheLevel(int numero, int skipped)
    {
        var home = Home();
        var save = SaveObject(1, numero);
        save.spawnPoint = Checkpoint(1, numero).gameObject;
        Checkpoint(1, numero + 1);
        Player(0, human: true);
        // ResetLevel reloads Zone 1. SkipLevel then moves numero 4 to 5 and writes it to the save
        // file, while numero 10 stays 10 although checkpoint 11 exists; Zone 1 reloads in both
        // cases.
        Engine.Press("ResetLevel");
        Engine.Frames(2);
        Assert.Equal(new[] { "Zone 1" }, loads);

        Engine.Press("SkipLevel");
        Engine.Frames(3);
        Assert.Equal(skipped, save.numero.Value);
        Assert.Equal($"NDOT SAVE FILE\n1\n{skipped}", File.ReadAllText(Path.Combine(home, ".ndot", "save.ndot")));
        Assert.Equal(new[] { "Zone 1", "Zone 1" }, loads);
    }

    [Fact]
    public void AThirdClientMakesTheHostLeaveToTheMenu()
    {
        Player(0, human: true);
        // Client 2 makes a third peer besides host 0 and client 1, and the host must then shut
        // down and return to Menu.
        Engine.ConnectClient(2);
        Engine.Frames(2);

        Assert.False(NetworkManager.Singleton.IsHost);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClientDogBarksAndTheHostShowsTheBark()
    {
        var client = Player(1, human: false);
        var woof = Make("Woof", tag: "Bark");
        woof.AddComponent<Rigidbody2D>();
        Box(woof, trigger: true);
        woof.SetActive(false);
        // The bark template is inactive. Barking gets it as woof with force 10, which becomes the
        // clone's velocity (10, 0).
        Set(Set(client.GetComponent<Movements.Barking>(), "woof", woof), "force", 10f);
        Engine.Frame();

        Engine.Press(KeyCode.Q);
        Engine.FrameAsClient();
        var bark = GameObject.Find("Woof(Clone)");
        Assert.Equal(new Vector3(1, 1.5f), bark.transform.position);
        Assert.Equal(new Vector2(10, 0), bark.GetComponent<Rigidbody2D>().velocity);

        Engine.Press(KeyCode.Q);
        Engine.FrameAsClient();
        Assert.Single(GameObject.FindGameObjectsWithTag("Bark"));
        // The bark outlives eleven client frames after the one that made it, counting the one
        // above, and is destroyed on the twelfth.
        for (var i = 0; i < 10; i++)
        {
            Engine.FrameAsClient();
        }
        Assert.True(bark);
        Engine.FrameAsClient();
        Assert.False(bark);

        // One host frame then finds a Woof(Clone) again, the bark as shown on the host.
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Woof(Clone)"));
    }
}
