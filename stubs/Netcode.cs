// Stand-in for Netcode for GameObjects (Unity.Netcode, Unity.Netcode.Transports.UTP): one process and
// no network. NetworkManager keeps who this process is (host, client, local id) and the connected
// ids; NetworkVariable holds its value and, as Netcode does, refuses a server-written one to a client;
// only the server spawns; scene loads go through UnityEngine's SceneManager, and one is refused while
// another is in progress.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission { Everyone, Owner }

    public enum NetworkVariableWritePermission { Server, Owner }

    public class NetworkVariable<T>
    {
        private readonly NetworkVariableWritePermission writePerm;
        private T value;

        public NetworkVariable()
        {
        }

        public NetworkVariable(T value, NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            this.value = value;
            this.writePerm = writePerm;
        }

        /// <summary>A joined client that is not the server may not write a server-written variable.</summary>
        public T Value
        {
            get => value;
            set
            {
                if (writePerm == NetworkVariableWritePermission.Server && NetworkManager.OnClient)
                {
                    throw new InvalidOperationException("Client is not allowed to write to this NetworkVariable");
                }
                this.value = value;
            }
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public bool IsHost => NetworkManager.Singleton is not null && NetworkManager.Singleton.IsHost;
        public bool IsClient => NetworkManager.Singleton is not null && NetworkManager.Singleton.IsClient;

        public bool IsOwner =>
            (GetComponentInParent<NetworkObject>()?.OwnerClientId ?? 0) == (NetworkManager.Singleton?.LocalClientId ?? 0);

        public virtual void OnNetworkSpawn()
        {
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId;
        public bool IsSpawned { get; private set; }

        public void Spawn()
        {
            if (NetworkManager.OnClient)
            {
                throw new InvalidOperationException("Only the server can spawn NetworkObjects");
            }
            Spawned();
        }

        /// <summary>The spawn as it lands on a process: the object is spawned and its behaviours are told.</summary>
        internal void Spawned()
        {
            IsSpawned = true;
            foreach (var behaviour in gameObject.components.OfType<NetworkBehaviour>().ToArray())
            {
                behaviour.OnNetworkSpawn();
            }
        }
    }

    public class NetworkSceneManager
    {
        public void LoadScene(string sceneName, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
        {
            if (UnityEngine.SceneManagement.SceneManager.queued.Count == 0)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        internal readonly List<ulong> connected = new List<ulong>();

        public static NetworkManager Singleton { get; internal set; }

        public bool IsHost { get; internal set; }
        public bool IsClient { get; internal set; }
        public ulong LocalClientId { get; internal set; }
        public IReadOnlyList<ulong> ConnectedClientsIds => connected;
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();

        /// <summary>This process is a joined client, not the server.</summary>
        internal static bool OnClient => Singleton is { IsClient: true, IsHost: false };

        private void Awake()
        {
            Singleton = this;
        }

        public bool StartHost()
        {
            IsHost = IsClient = true;
            LocalClientId = 0;
            connected.Clear();
            connected.Add(0);
            return true;
        }

        public bool StartClient()
        {
            IsClient = true;
            return true;
        }

        public void Shutdown()
        {
            IsHost = IsClient = false;
            connected.Clear();
        }

        public void DisconnectClient(ulong clientId)
        {
            connected.Remove(clientId);
        }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public struct ConnectionAddressData
    {
        public string Address;
    }

    public class UnityTransport : MonoBehaviour
    {
        public ConnectionAddressData ConnectionData = new ConnectionAddressData { Address = "127.0.0.1" };
    }
}
