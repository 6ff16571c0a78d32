using System;
using System.IO;
using StandIn;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and builds the objects a scene would hold.
/// </summary>
public abstract class World
{
    protected World()
    {
        Engine.Reset();
    }

    /// <summary>Points HOME at a new empty folder, so the save file lands there.</summary>
    protected static string Home()
    {
        var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        return home;
    }

    protected static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

    protected static BoxCollider2D Box(GameObject gameObject, bool trigger = false, float size = 1)
    {
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = trigger;
        box.size = new Vector2(size, size);
        return box;
    }

    protected static T Set<T>(T target, string field, object value)
    {
        Engine.Set(target, field, value);
        return target;
    }

    protected static Saving.SaveHandler SaveObject(int zone = 1, int numero = 0)
    {
        var save = Make("Save", tag: "Save").AddComponent<Saving.SaveHandler>();
        (save.zone.Value, save.numero.Value) = (zone, numero);
        return save;
    }

    protected static Saving.SpawnPoint Checkpoint(int zone, int numero, float x = 0, float y = 0)
    {
        var gameObject = Make("SpawnPoint" + numero, x, y, "SpawnPoint");
        var point = gameObject.AddComponent<Saving.SpawnPoint>();
        (point.zone, point.numero) = (zone, numero);
        return Set(point, "sp", gameObject);
    }

    /// <summary>Gathers what the game writes to the console from now on: its logs and the errors of its scripts.</summary>
    protected static StringWriter Log()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        return log;
    }

    /// <summary>A woken NetworkManager with its transport; this process is the host, or else the joined client.</summary>
    protected static NetworkManager Network(bool host = true)
    {
        var gameObject = Make("NetworkManager", tag: "NetworkManager");
        gameObject.AddComponent<UnityTransport>();
        var manager = gameObject.AddComponent<NetworkManager>();
        Engine.Frame();
        if (host)
        {
            manager.StartHost();
        }
        else
        {
            manager.StartClient();
        }
        return manager;
    }

    /// <summary>A player as its prefab holds it, owned by the given client, showing the human or the dog.</summary>
    protected static Movements.Movements Player(ulong owner, bool human, float x = 0, float y = 0)
    {
        var root = Make(human ? "HostPlayer" : "ClientPlayer", x, y, "FullPlayer");
        root.AddComponent<NetworkObject>().OwnerClientId = owner;
        var body = root.AddComponent<Rigidbody2D>();
        var movements = root.AddComponent<Movements.Movements>();
        root.AddComponent<Movements.Barking>();
        root.AddComponent<IsTping>();
        root.AddComponent<PlayerDeath>();
        var dog = Make("Dog", x, y, "Player", root);
        var person = Make("Human", x, y, "Player", root);
        Set(movements, "dog", dog);
        Set(movements, "human", person);
        Set(movements, "rb", body);
        Set(movements, "animd", dog.AddComponent<Animator>());
        Set(movements, "animh", person.AddComponent<Animator>());
        Box(dog);
        Box(person);
        (human ? dog : person).SetActive(false);
        return movements;
    }
}
