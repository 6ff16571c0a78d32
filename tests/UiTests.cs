/*
 * Tests the pause menu, the cinematic, the tile grid and the dropdown sample through UI components
 * wired by hand. PauseMenu loads Zone 1 with the PauseMenu scene added on top, creates an audio
 * source at volume 0.4 and fills the UIManagerScript's fields. The loads list records every scene
 * loaded during a test. The cinematic tests name their build scenes first.
 */
using System.Collections.Generic;
using System.IO;
using StandIn;
using TMPro;
using Unity.Netcode;
using UIPauseMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiTests : World
{
    private readonly List<string> loads = new List<string>();

    public UiTests()
    {
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    private static UIManagerScript PauseMenu()
    {
        SceneManager.LoadScene("Zone 1", LoadSceneMode.Single);
        SceneManager.LoadScene("PauseMenu", LoadSceneMode.Additive);
        Make("Audio Source").AddComponent<AudioSource>().volume = 0.4f;
        var canvas = Make("Canvas");
        var pause = canvas.AddComponent<UIManagerScript>();
        // One object carries the canvas NetworkObject, the slider and the toggle, so tests can
        // read them through the returned component's GetComponent.
        Set(pause, "canvas", canvas.AddComponent<NetworkObject>());
        Set(pause, "soundSld", canvas.AddComponent<Slider>());
        Set(pause, "fullscreenTgl", canvas.AddComponent<Toggle>());
        Set(pause, "resumeBtn", Make("Resume").AddComponent<Button>());
        return Set(pause, "leaveBtn", Make("Leave").AddComponent<Button>());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PauseMenuSpawnsOnTheHostResumesAndSetsSoundAndFullscreen(bool host)
    {
        Network(host);
        Make("Human", tag: "Player");
        var pause = PauseMenu();
        Engine.Frames(2);
        // Only the host is expected to spawn the menu's NetworkObject. The slider must start from
        // the audio source's 0.4.
        Assert.Equal(host, pause.GetComponent<NetworkObject>().IsSpawned);
        Assert.Equal(0.4f, pause.GetComponent<Slider>().value);

        var log = Log();
        pause.GetComponent<Slider>().value = 0.7f;
        // Moving the slider must log exactly one line reading "sound" and push 0.7 into the audio
        // source's volume.
        Assert.Single(log.ToString().Split('\n'), "sound");
        pause.GetComponent<Toggle>().isOn = true;
        Assert.Equal(0.7f, GameObject.Find("Audio Source").GetComponent<AudioSource>().volume);
        Assert.True(Screen.fullScreen);

        // Resume must unload the additive PauseMenu scene and leave Zone 1 as the only scene.
        GameObject.Find("Resume").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Equal("Zone 1", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PauseMenuLeaveReturnsToTheMenu(bool host)
    {
        var home = Home();
        SaveObject(2, 7);
        var manager = Network(host);
        Make("Human", tag: "Player");
        PauseMenu();
        Engine.Frames(2);
        GameObject.Find("Leave").GetComponent<Button>().onClick.Invoke();
        Engine.Frame();

        // Leave must load the Menu exactly once. The save file is expected to exist only when
        // leaving as host, and IsClient is expected to match the host flag afterwards.
        Assert.Single(loads, "Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(host, File.Exists(Path.Combine(home, ".ndot", "save.ndot")));
        Assert.Equal(host, manager.IsClient);
    }

    [Fact]
    public void PauseMenuSendsAClientWithNoPlayerLeftToTheMenu()
    {
        // No object is tagged "Player" here, so a client is expected to be sent to the Menu within
        // two frames.
        Network(host: false);
        PauseMenu();
        Engine.Frames(2);

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CinematicPansFourTimesThenLoadsTheMenuOnce()
    {
        Engine.SetBuildScenes("Cinematic", "Menu");
        SceneManager.LoadScene("Cinematic", LoadSceneMode.Single);
        Engine.Frame();
        var camera = Make("Main Camera", tag: "MainCamera");
        Make("Cinematic").AddComponent<CinematicHandler>();
        // Loads are cleared after setup so the final check counts only what the handler loads.
        // Four presses must leave the camera at x = 80, and the three extra frames must not load
        // the Menu a second time.
        loads.Clear();
        for (var i = 0; i < 4; i++)
        {
            Engine.Press("GoNextCinematic");
            Engine.Frame();
        }
        Engine.Frames(3);

        Assert.Equal(80, camera.transform.position.x);
        Assert.Equal(new[] { "Menu" }, loads);
    }

    [Fact]
    public void CinematicSkipLoadsTheMenuAtOnce()
    {
        Engine.SetBuildScenes("Cinematic", "Menu");
        Make("Cinematic").AddComponent<CinematicHandler>();
        Engine.Press("SkipCinematic");
        Engine.Frames(2);

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GridManagerLaysOutNamedTilesThreeUnitsApart()
    {
        var prefab = Make("Tile");
        Tile tile = prefab.AddComponent<Tile>();
        // The prefab is inactive, and FindObjectsByType skips inactive objects by default, so the
        // count of 8 covers only the generated tiles.
        prefab.SetActive(false);
        var grid = Make("Grid").AddComponent<GridManager>();
        Set(Set(Set(grid, "_width", 4), "_height", 2), "_tilePrefab", tile);
        Engine.Frame();

        // A 4 × 2 grid with three-unit spacing yields x = −6, −3, 0, 3 and y = −3, 0. Each tile is
        // named by its position, such as "Tile-6_-3".
        foreach (var x in new[] { -6, -3, 0, 3 })
        {
            foreach (var y in new[] { -3, 0 })
            {
                Assert.Equal(new Vector3(x, y), GameObject.Find($"Tile{x}_{y}").transform.position);
            }
        }
        Assert.Equal(8, Object.FindObjectsByType<Tile>(FindObjectsSortMode.None).Length);
    }

    [Theory]
    [InlineData(1, "Selected values:\n2 - 1")]
    [InlineData(-1, "Error: Please make a selection")]
    public void DropdownSampleWritesTheSelection(int placeholderValue, string expected)
    {
        var sample = Make("Sample").AddComponent<DropdownSample>();
        var text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        var without = Make("Without").AddComponent<TMP_Dropdown>();
        var with = Make("With").AddComponent<TMP_Dropdown>();
        (without.value, with.value) = (2, placeholderValue);
        Set(Set(Set(sample, "text", text), "dropdownWithoutPlaceholder", without), "dropdownWithPlaceholder", with);
        sample.OnButtonClick();

        Assert.Equal(expected, text.text);
    }
}
