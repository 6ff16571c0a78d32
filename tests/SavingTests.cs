/*
 * Covers the save system: writing and parsing the save file, keeping the current checkpoint,
 * choosing a camera, teleporting, spawning, loading the next level and reloading after death. Each
 * test starts in Zone 1, and the loads list records every scene loaded after setup. The helpers
 * build teleporters whose target is a checkpoint, and a pair of players standing inside one. Host
 * and client frames are interleaved to check which side acts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Saving;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SavingTests : World
{
    private readonly List<string> loads = new List<string>();

    public SavingTests()
    {
        SceneManager.LoadScene("Zone 1", LoadSceneMode.Single);
        Engine.Frame();
        // Subscribing only after the setup frame keeps the constructor's own Zone 1 load out of
        // loads. This is why the death test expects the list to start with a single "Zone 1".
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    /// <summary>
    /// Each teleporter is tagged "TP" and has a size-4 trigger box. Its newSpawnPoint is the
    /// checkpoint with the same numero in zone 1, placed at (x, y).
    /// </summary>
    private static TP Teleporter(int numero, float x, float y)
    {
        var gameObject = Make("TP" + numero, tag: "TP");
        Box(gameObject, trigger: true, size: 4);
        var tp = gameObject.AddComponent<TP>();
        tp.newSpawnPoint = Checkpoint(1, numero, x, y).gameObject;
        return tp;
    }

    [Fact]
    public void SaveWritesTheFileThatParserReadsBack()
    {
        var home = Home();
        SaveObject().Save(2, 5);

        // The file holds a header line followed by the two numbers in the order given to Save. The
        // parser must return them as the same pair.
        Assert.Equal("NDOT SAVE FILE\n2\n5", File.ReadAllText(Path.Combine(home, ".ndot", "save.ndot")));
        Assert.Equal((2, 5), Parser.ParseFileToData(Path.Combine(home, ".ndot", "save.ndot")));
    }

    [Fact]
    public void SaveGivesUpOnAPathItCannotWrite()
    {
        var path = Path.Combine(Home(), ".ndot", "save.ndot");
        // A directory already sits at the save file's path, so the write cannot succeed. The test
        // only requires that Save returns and leaves the directory alone.
        Directory.CreateDirectory(path);
        SaveObject().Save(2, 5);

        Assert.True(Directory.Exists(path));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("SAVE\n2\n5")]
    [InlineData("NDOT SAVE FILE\ntwo\n5")]
    public void ParserRefusesWhatIsNotASaveFile(string text)
    {
        var path = Path.Combine(Home(), "save.ndot");
        if (text != null)
        {
            File.WriteAllText(path, text);
        }

        Assert.Throws<FileLoadException>(() => Parser.ParseFileToData(path));
    }

    [Fact]
    public void SaveHandlerTracksTheCurrentCheckpointOutsideTheMenus()
    {
        // The saved position is zone 1, number 3, so after two frames spawnPoint must be the
        // checkpoint numbered 3, not the first one created. Assigning the (2, 2) checkpoint must
        // then update zone and numero on the next frame.
        var save = SaveObject(1, 3);
        var first = Checkpoint(2, 2);
        Checkpoint(1, 3);
        Engine.Frames(2);
        Assert.Equal(3, save.spawnPoint.GetComponent<SpawnPoint>().numero);

        save.spawnPoint = first.gameObject;
        Engine.Frame();
        Assert.Equal((2, 2), (save.zone.Value, save.numero.Value));

        // Inside PauseMenu a null spawnPoint must stay null instead of being refilled.
        SceneManager.LoadScene("PauseMenu", LoadSceneMode.Single);
        save.spawnPoint = null;
        Engine.Frame();
        Assert.Null(save.spawnPoint);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(11)]
    public void CameraHandlerKeepsOnlyTheSavedNumbersCameraActive(int numero)
    {
        SaveObject(1, numero);
        var handler = Make("Cameras").AddComponent<CameraHandler>();
        // Eleven cameras, cam0 to cam10, are created. For numero 11 no index matches, so every
        // camera is expected to be inactive.
        var cameras = Enumerable.Range(0, 11).Select(i => Make("cam" + i)).ToArray();
        for (var i = 0; i < 11; i++)
        {
            Set(handler, "cam" + i, cameras[i]);
        }
        Engine.Frame();

        Assert.Equal(Enumerable.Range(0, 11).Select(i => i == numero), cameras.Select(c => c.activeSelf));
    }

    /// <summary>Both players inside teleporter 1, each shown child with a solid and a trigger box: four Player colliders.</summary>
    private static (TP, Movements.Movements, Movements.Movements) PlayersInsideTeleporter()
    {
        Network();
        Engine.ConnectClient(1);
        var tp = Teleporter(1, 50, 10);
        var host = Player(0, human: true);
        var client = Player(1, human: false);
        Box(host.human, trigger: true);
        Box(client.dog, trigger: true);
        return (tp, host, client);
    }

    /// <summary>
    /// One host frame must move only the host to (50, 10), record the teleporter's target as
    /// spawnPoint and turn both of the client's boxes into triggers. The client moves only in its
    /// own frame. It sets stopTping, and the following host frame clears isTping.
    /// </summary>
    [Fact]
    public void TeleporterMovesBothPlayersOnceAllFourCollidersAreInside()
    {
        var save = SaveObject();
        var (tp, host, client) = PlayersInsideTeleporter();

        Engine.Frames(2);
        Assert.Same(tp.newSpawnPoint, save.spawnPoint);
        Assert.Equal(new Vector3(50, 10), host.transform.position);
        Assert.Equal(new Vector3(0, 0), client.transform.position);
        Assert.True(client.dog.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(client.human.GetComponent<BoxCollider2D>().isTrigger);

        Engine.FrameAsClient();
        Assert.Equal(new Vector3(50, 10), client.transform.position);
        Assert.True(client.GetComponent<IsTping>().stopTping.Value);
        Engine.Frame();
        Assert.False(client.GetComponent<IsTping>().isTping.Value);
    }

    [Fact]
    public void TeleporterWaitsWhileTheDogIsGrabbed()
    {
        SaveObject();
        var (_, host, client) = PlayersInsideTeleporter();
        // While the dog is grabbed the host must stay at the origin. Releasing it lets the
        // teleport happen on the next host frame.
        client.isGrabbed.Value = true;
        Engine.Frames(2);
        Assert.Equal(new Vector3(0, 0), host.transform.position);

        client.isGrabbed.Value = false;
        Engine.Frame();
        Assert.Equal(new Vector3(50, 10), host.transform.position);
    }

    [Fact]
    public void TeleporterAndLevelEndLeaveTheirWritesToTheHost()
    {
        SaveObject(1, 1);
        PlayersInsideTeleporter();
        Box(Make("TPZone"), trigger: true).gameObject.AddComponent<TPZone>();
        // Log output is captured across a single client frame with both the teleporter and a
        // TPZone active. No exception text may appear in it.
        var log = Log();
        Engine.FrameAsClient();

        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void SpawnArmsTheSavedCheckpointsTeleporterOnceItExists()
    {
        Network();
        Make("Spawn").AddComponent<Spawn>();
        // The host starts at x = 100 and Spawn runs for two frames before any save or teleporter
        // exists. The saved numero 2 must then carry the host to teleporter 2's target, (20, 5).
        var host = Player(0, human: true, x: 100);
        Engine.Frames(2);

        SaveObject(1, 2);
        Teleporter(1, 10, 0);
        Teleporter(2, 20, 5);
        Engine.Frames(3);

        Assert.Equal(new Vector3(20, 5), host.transform.position);
    }

    [Theory]
    [InlineData("Zone 1", "Zone 2")]
    [InlineData("Zone 4", "Menu")]
    [InlineData("Lab", "TestScene")]
    public void TpZoneLoadsTheNextLevelFromCheckpointZero(string scene, string next)
    {
        Network();
        SceneManager.LoadScene(scene, LoadSceneMode.Single);
        var save = SaveObject(1, 4);
        Checkpoint(1, 0, -40);
        // The current checkpoint is numero 4. Reaching the TPZone must reset numero to 0 and load
        // the mapped next scene, for example Zone 4 to Menu.
        save.spawnPoint = Checkpoint(1, 4, 80).gameObject;
        Box(Make("TPZone"), trigger: true).gameObject.AddComponent<TPZone>();
        Box(Player(0, human: true).human, trigger: true);
        Engine.Frames(2);

        Assert.Equal(0, save.numero.Value);
        Assert.Equal(new[] { scene, next }, loads);
    }

    [Fact]
    public void DeathSavesAndReloadsOnceForEitherPlayer()
    {
        var home = Home();
        Network();
        Engine.ConnectClient(1);
        SaveObject(1, 0);
        // The mushroom overlaps the human at the origin. Within three frames one Zone 1 reload and
        // a save file on disk are expected.
        Box(Make("Mushroom", 0, 0, "Mushroom"), trigger: true);
        Player(0, human: true);
        Engine.Frames(3);
        Assert.Equal(new[] { "Zone 1" }, loads);
        Assert.True(File.Exists(Path.Combine(home, ".ndot", "save.ndot")));

        // The dog is placed with a wasp at x = 40. After the alternating client and host frames,
        // exactly one more Zone 1 load must appear.
        Player(1, human: false, x: 40);
        Box(Make("Wasp", 40, 0, "Wasp"), trigger: true);
        Engine.FrameAsClient();
        Engine.Frame();
        Engine.FrameAsClient();
        Engine.Frames(2);
        Assert.Equal(new[] { "Zone 1", "Zone 1" }, loads);
    }
}
