/*
 * Drives the scene built by MenuScene through its buttons and checks the panels, the networking,
 * the options and the scene load chosen from the save file. IP_PROBE_ADDRESS is set to the
 * loopback address, so the host's shown code is the same in every test. The Menu load queued in
 * the constructor applies only on the first Engine.Frame, which is why each test begins with one.
 */
using System;
using System.IO;
using StandIn;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : World
{
    private readonly MenuScene menu;

    public MenuTests()
    {
        Environment.SetEnvironmentVariable("IP_PROBE_ADDRESS", "127.0.0.1");
        menu = new MenuScene();
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Every panel must be active exactly when its key is among the names; a failure reports that
    /// key.
    /// </summary>
    private void Shows(params string[] names)
    {
        foreach (var panel in menu.Panels)
        {
            Assert.True(Array.IndexOf(names, panel.Key) >= 0 == panel.Value.activeSelf, panel.Key);
        }
    }

    private string Address => NetworkManager.Singleton.GetComponent<UnityTransport>().ConnectionData.Address;

    [Fact]
    public void StartInstantiatesTheNetworkManagerAndTakesTheVolume()
    {
        Engine.Frame();

        Assert.Equal("NetworkManager(Clone)", NetworkManager.Singleton.name);
        Assert.Equal(0.5f, menu.Sound.value);
        Shows("host", "client", "option", "leave", "title", "trueTitle");
    }

    [Fact]
    public void StartKeepsAnExistingNetworkManagerAndShutsItsSessionDown()
    {
        Engine.Frame();
        var running = NetworkManager.Singleton;
        running.StartHost();
        // A second menu starting while the host runs must reuse that NetworkManager and shut its
        // session down, not add another.
        new MenuScene();
        Engine.Frame();

        Assert.Single(GameObject.FindGameObjectsWithTag("NetworkManager"));
        Assert.Same(running, NetworkManager.Singleton);
        Assert.False(running.IsHost);
    }

    [Fact]
    public void HostStartsTheHostAndShowsTheCode()
    {
        Engine.Frame();
        menu.Click("host");

        Assert.True(NetworkManager.Singleton.IsHost);
        Shows("play", "back", "ip");
        Assert.Equal("M7A0A0A1", menu.Ip.text);
    }

    [Fact]
    public void JoinDecodesTheCodeIntoTheAddressAndStartsTheClient()
    {
        Engine.Frame();
        menu.Click("client");
        // A two-letter code is refused: the join panel stays up with its input and back panels.
        menu.Code.text = "AB";
        menu.Click("join");
        Shows("join", "input", "back");

        menu.Code.text = "T2Q8A1B0";
        menu.Click("join");

        Assert.Equal("192.168.1.10", Address);
        Assert.True(NetworkManager.Singleton.IsClient);
        Shows("back");
    }

    [Fact]
    public void OptionsSetVolumeAndFullscreenAndBackReturnsToTheTitle()
    {
        Engine.Frame();
        menu.Click("option");
        Shows("sound", "fullscreen", "back");
        Engine.Frame();

        // Console output is captured only from here on. Exactly one logged line must read sound
        // after the volume changes.
        var log = Log();
        menu.Sound.value = 0.3f;
        Assert.Single(log.ToString().Split('\n'), "sound");
        menu.Fullscreen.isOn = true;
        Assert.Equal(0.3f, menu.Audio.volume);
        Assert.True(Screen.fullScreen);

        menu.Click("back");
        Shows("host", "client", "option", "leave", "title", "trueTitle");
    }

    [Fact]
    public void BackLeavesTheHostScreenAndTheJoinScreen()
    {
        Engine.Frame();
        menu.Click("host");
        Engine.ConnectClient(1);
        // Backing out of hosting shuts the host down, and Shutdown clears the connected list, so
        // client 1 goes too.
        menu.Click("back");
        Assert.False(NetworkManager.Singleton.IsHost);
        Assert.Empty(NetworkManager.Singleton.ConnectedClientsIds);
        Shows("host", "client", "option", "leave", "title", "trueTitle");

        menu.Click("client");
        menu.Code.text = "M7A0A0A1";
        menu.Click("join");
        menu.Click("back");
        Assert.False(NetworkManager.Singleton.IsClient);
        Shows("host", "client", "option", "leave", "title", "trueTitle");
    }

    /// <summary>
    /// A save holds a header line, then zone, then numero. Zone 2 loads Zone 2 and zone 7 loads
    /// TestScene; a wrong header or no file gives Zone 1 with both values 0.
    /// </summary>
    [Theory]
    [InlineData("NDOT SAVE FILE\n2\n5", "Zone 2", 2, 5)]
    [InlineData("NDOT SAVE FILE\n7\n3", "TestScene", 7, 3)]
    [InlineData("not a save\n2\n5", "Zone 1", 0, 0)]
    [InlineData(null, "Zone 1", 0, 0)]
    public void PlayLoadsTheSavedZone(string save, string scene, int zone, int numero)
    {
        // HOME points at a fresh empty folder, so the save is read from HOME/.ndot/save.ndot and
        // no other test's file is seen.
        var home = Home();
        if (save != null)
        {
            Directory.CreateDirectory(Path.Combine(home, ".ndot"));
            File.WriteAllText(Path.Combine(home, ".ndot", "save.ndot"), save);
        }
        Engine.Frame();
        menu.Click("host");
        menu.Click("play");
        // Scene loads are queued and applied at the start of the next frame, so the active scene
        // changes only after this frame.
        Engine.Frame();

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal((zone, numero), (menu.Save.zone.Value, menu.Save.numero.Value));
        Assert.Equal("DontDestroyOnLoad", menu.Save.gameObject.scene.name);
    }

    [Fact]
    public void PlayDoesNothingForAClient()
    {
        Engine.Frame();
        NetworkManager.Singleton.StartClient();
        // The play panel is switched on by hand, since the client's screens do not show it.
        // Pressing it must leave Menu loaded.
        menu.Panels["play"].SetActive(true);
        menu.Click("play");

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeaveQuits()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        Engine.Frame();
        menu.Click("leave");

        Assert.True(quit);
    }

    [Fact]
    public void HostDisconnectsEveryClientAfterTheFirst()
    {
        Engine.Frame();
        menu.Click("host");
        Engine.ConnectClient(1);
        Engine.ConnectClient(2);
        // This frame lets the host react to client 2, the second joiner, which it disconnects
        // while keeping client 1.
        Engine.Frame();

        Assert.Equal(new ulong[] { 0, 1 }, NetworkManager.Singleton.ConnectedClientsIds);
    }
}
