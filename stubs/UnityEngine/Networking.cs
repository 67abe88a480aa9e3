// Plain stand-in for the engine's networking layer, in one process: a server is registered under
// its port, a client joins the server registered under the port it asks for, and joining spawns a
// copy of the player prefab. The first client to join a server owns its player (isLocalPlayer);
// later joins stand for other machines. One world: every object is the server's, so a command
// runs on the server at once and an RPC runs on the one copy of the object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer { get; internal set; }
        public bool isLocalPlayer { get; internal set; }

        /// <summary>Called on the player that this process owns, when it is spawned.</summary>
        public virtual void OnStartLocalPlayer() { }
    }

    public class PlayerController
    {
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public List<PlayerController> playerControllers = new List<PlayerController>();
    }

    public class NetworkClient
    {
        public NetworkConnection connection = new NetworkConnection();

        /// <summary>Joins the server of this process registered under the port; false when there is none.</summary>
        public bool Connect(string address, int port)
        {
            NetworkManager server;
            if (!NetworkManager.servers.TryGetValue(port, out server) || server == null)
                return false;
            connection.playerControllers.Add(new PlayerController { gameObject = server.Spawn(this) });
            return true;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        internal static readonly Dictionary<int, NetworkManager> servers = new Dictionary<int, NetworkManager>();
        private readonly List<GameObject> players = new List<GameObject>();
        private NetworkClient owner;

        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public string offlineScene;
        public NetworkClient client;

        public NetworkManager() { singleton = this; }

        public bool isNetworkActive { get; private set; }
        public int numPlayers { get { return players.Count; } }

        public bool StartServer()
        {
            servers[networkPort] = this;
            return isNetworkActive = true;
        }

        public NetworkClient StartHost()
        {
            StartServer();
            return StartClient();
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            isNetworkActive = client.Connect(networkAddress, networkPort) || isNetworkActive;
            return client;
        }

        public void StopClient()
        {
            client = null;
            isNetworkActive = false;
        }

        public void StopHost()
        {
            StopClient();
            StopServer();
        }

        public void StopServer()
        {
            servers.Remove(networkPort);
            players.ForEach(Destroy);
            players.Clear();
            isNetworkActive = false;
        }

        internal GameObject Spawn(NetworkClient joining)
        {
            owner = owner ?? joining;
            var player = (GameObject)Instantiate(playerPrefab);
            player.SetActive(true);
            players.Add(player);
            foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>())
            {
                b.isServer = true;
                b.isLocalPlayer = joining == owner;
                if (b.isLocalPlayer)
                    b.OnStartLocalPlayer();
            }
            return player;
        }
    }
}
