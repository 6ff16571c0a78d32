// The start: Unity loads the Menu scene and delivers the player's clicks; this program does that part
// on the stand-in and no more. One action a line on standard input (host, client, option, back, join,
// play, leave, `code T2Q8A1B0`, `sound 0.3`, `fullscreen on|off`); a frame runs after each, then the
// screen is printed. It ends on leave or at the end of input.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.SceneManagement;

var menu = new MenuScene();
var quit = false;
Application.quitting += () => quit = true;
SceneManager.LoadScene("Menu", LoadSceneMode.Single);
Engine.Frame();
Show();

string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    Console.WriteLine($"> {line.Trim()}");
    switch (words[0])
    {
        case "code":
            menu.Code.text = words.ElementAtOrDefault(1) ?? "";
            break;
        case "sound":
            menu.Sound.value = float.Parse(words[1], CultureInfo.InvariantCulture);
            break;
        case "fullscreen":
            menu.Fullscreen.isOn = words.ElementAtOrDefault(1) == "on";
            break;
        default:
            if (!menu.Click(words[0]))
            {
                Console.WriteLine($"no {words[0]} button on screen");
            }
            break;
    }
    Engine.Frame();
    Show();
}

void Show()
{
    Console.WriteLine("panels: " + string.Join(" ", menu.Panels.Where(p => p.Value.activeInHierarchy).Select(p => p.Key)));
    Console.WriteLine("ip: " + menu.Ip.text);
    Console.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
    Console.WriteLine("address: " + NetworkManager.Singleton.GetComponent<UnityTransport>().ConnectionData.Address);
    Console.WriteLine($"volume: {menu.Audio.volume.ToString("0.00", CultureInfo.InvariantCulture)}, fullscreen: {(Screen.fullScreen ? "on" : "off")}");
}
