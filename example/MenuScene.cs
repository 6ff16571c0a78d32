using System;
using System.Collections.Generic;
using Networking;
using Saving;
using StandIn;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Menu scene's objects as the scene holds them: the NetworkManagerUI object with its serialized
/// fields set, the NetworkManager prefab kept out of the scene, an "Audio Source" and the Save object.
/// </summary>
public class MenuScene
{
    private static readonly string[] PanelNames = { "host", "client", "option", "back", "join", "leave", "play", "title", "ip", "input", "trueTitle", "sound", "fullscreen" };
    private static readonly string[] HiddenAtStart = { "back", "join", "play", "ip", "input", "sound", "fullscreen" };

    public readonly Dictionary<string, GameObject> Panels = new Dictionary<string, GameObject>();
    public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    public readonly TextMeshProUGUI Ip;
    public readonly TextMeshProUGUI Code;
    public readonly Slider Sound;
    public readonly Toggle Fullscreen;
    public readonly AudioSource Audio;
    public readonly SaveHandler Save;

    public MenuScene()
    {
        var ui = new GameObject("NetworkManagerUI").AddComponent<NetworkManagerUI>();
        foreach (var name in PanelNames)
        {
            Panels[name] = new GameObject(name);
            Engine.Set(ui, name, Panels[name]);
        }
        foreach (var name in new[] { "host", "client", "option", "back", "join", "leave", "play" })
        {
            Buttons[name] = Panels[name].AddComponent<Button>();
            Engine.Set(ui, name + "Btn", Buttons[name]);
        }
        Ip = Panels["ip"].AddComponent<TextMeshProUGUI>();
        Engine.Set(ui, "IP", Ip);
        Code = Panels["input"].AddComponent<TextMeshProUGUI>();
        Engine.Set(ui, "Input", Code);
        Sound = Panels["sound"].AddComponent<Slider>();
        Engine.Set(ui, "soundSld", Sound);
        Fullscreen = Panels["fullscreen"].AddComponent<Toggle>();
        Engine.Set(ui, "fullscreenTgl", Fullscreen);

        var prefab = new GameObject("NetworkManager") { tag = "NetworkManager" };
        prefab.AddComponent<NetworkManager>();
        prefab.AddComponent<UnityTransport>();
        prefab.SetActive(false);
        Engine.Set(ui, "networkManager", prefab);

        Audio = new GameObject("Audio Source").AddComponent<AudioSource>();
        Audio.volume = 0.5f;
        Save = new GameObject("Save") { tag = "Save" }.AddComponent<SaveHandler>();
        foreach (var name in HiddenAtStart)
        {
            Panels[name].SetActive(false);
        }
    }

    /// <summary>
    /// A click reaches a button only while it is on screen, and a handler's exception is logged and
    /// the game goes on, as Unity's event system does.
    /// </summary>
    public bool Click(string button)
    {
        if (!Buttons.TryGetValue(button, out var target) || !target.gameObject.activeInHierarchy)
        {
            return false;
        }
        try
        {
            target.onClick.Invoke();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"{nameof(NetworkManagerUI)}: {e.GetType().Name}: {e.Message}");
        }
        return true;
    }
}
