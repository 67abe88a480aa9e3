/*
 * Starts networking when the scene opens and keeps the multiplayer scoreboard current. Start takes
 * the address from NetworkEventos.serverLocation or StartLocation, sets up the first
 * NetworkManager on netManagerObj, and picks dedicated server, host or client from the
 * NetworkEventos flags and the two StartAs switches. Host and client differ in which menu buttons
 * on the "multiplayer" screen are active. Each frame, a non-dedicated instance whose network
 * stopped loads the offline scene, and up to nine score rows are filled from the cars in the order
 * Principal.OrdenaCarros gives. Any exception in Start is only logged.
 */
using System;
using System.Net.Sockets;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


public class NetworkStartScene : MonoBehaviour
{
    public GameObject netManagerObj;
    /// <summary>
    /// Used when NetworkEventos.serverLocation is null; it may carry a ":port" suffix.
    /// </summary>
    public string StartLocation = "localhost";

    public Material matMultiplayerServer;
    public Material matMultiplayerClientOk;
    public Material matMultiplayerClientAguarde;

    public Material matFarolVerde;
    public Material matFarolVermelho;

    /// <summary>
    /// Read in Start, and by NetworkServerDedicated, only when neither NetworkEventos.isServer nor
    /// isClient is set.
    /// </summary>
    public bool StartAsServer;
    public bool StartAsDedicatedServer;

    private NetworkManager netManager;
    private GameObject[] dados_jogador;
    private GameObject telaMultiplayer;
    /// <summary>
    /// Set only for a dedicated server, which stays in this scene even while the network is
    /// inactive.
    /// </summary>
    private bool isDedicated;

    /// <summary>
    /// Set in Start, so getInstance returns null before any Start has run; a later Start overwrites
    /// it.
    /// </summary>
    private static NetworkStartScene instance;

    void Start () 
    {
        try
        {
            instance = this;
            // 7777 is the default; the address suffix and then, for a server, a "port=" argument
            // can replace it.
            int port = 7777;            
            // An address given as "host:port" splits into both parts; a non-numeric port keeps
            // the default.
            string sLoc = NetworkEventos.serverLocation == null ? StartLocation : NetworkEventos.serverLocation;
            if (sLoc.Contains(":"))
            {
                // Only the text between the first and second colon is read as the port. Example:
                // "localhost:7000" gives address "localhost" and port 7000, while "localhost:x"
                // keeps 7777.
                port = int.TryParse(sLoc.Split(':')[1], out int portEndereco) ? portEndereco : port;
                sLoc = sLoc.Split(':')[0];
            }
            
            // Uses the first NetworkManager component; if there is none, the exception is logged
            // and the rest of Start does not run.
            netManager = netManagerObj.GetComponents<NetworkManager>()[0];
            netManager.networkAddress = sLoc;
            netManager.networkPort = port;
           
            GameObject cameraNetwork = GameObject.Find("CameraNetwork");
            telaMultiplayer = cameraNetwork.transform.Find("multiplayer").gameObject;

            dados_jogador = getArrayDadosJogador();
            if (!NetworkEventos.isServer && !NetworkEventos.isClient)
            {
                if(StartAsServer)
                {
                    // The number is read from the argument that starts with "port="; a
                    // non-numeric one keeps the default.
                    if(Environment.CommandLine.Contains("port="))
                    {
                        Debug.Log(">>> default server port "+port);
                        // Substring(5) drops the five characters of "port=". Example: "port=9000"
                        // sets 9000. If "port=" appears in the command line but no argument starts
                        // with it, argPort is null and the earlier port stays.
                        string argPort = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith("port="));
                        if (argPort != null)
                        {
                            port = int.TryParse(argPort.Substring(5), out int portArg) ? portArg : port;
                            Debug.Log(">>> param port received "+ port);
                        }
                        netManager.networkPort = port;                            
                        Debug.Log(">>> port works" + port);
                    }

                    if (StartAsDedicatedServer)
                    {
                        isDedicated = true;

                        // A dedicated server starts without a local client and leaves the menu
                        // screen unchanged.
                        netManager.StartServer();
                    }
                    else
                    {
                        StartHost();
                    }
                }
                else
                {
                    StartClient();
                }
            }
            else if (NetworkEventos.isServer)
            {
                // With a flag already set, isServer resumes as host and otherwise as client,
                // ignoring the StartAs switches.
                StartHost();
            }
            else
            {
                StartClient();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Host mode uses the server material and shows all five menu buttons, including the track and
    /// lap controls.
    /// </summary>
    private void StartHost() 
    {
        netManager.StartHost();

        telaMultiplayer.GetComponent<MeshRenderer>().material = this.matMultiplayerServer;
        telaMultiplayer.transform.Find("menu_anterior").gameObject.SetActive(true);
        telaMultiplayer.transform.Find("menu_proxima").gameObject.SetActive(true);
        telaMultiplayer.transform.Find("menu_voltas_menos").gameObject.SetActive(true);
        telaMultiplayer.transform.Find("menu_voltas_mais").gameObject.SetActive(true);
        telaMultiplayer.transform.Find("menu_ok").gameObject.SetActive(true);
    }

    /// <summary>
    /// Client mode keeps only menu_ok active, so the track and lap controls stay with the host.
    /// </summary>
    private void StartClient() 
    {
        netManager.StartClient();

        telaMultiplayer.GetComponent<MeshRenderer>().material = matMultiplayerClientOk;
        telaMultiplayer.transform.Find("menu_anterior").gameObject.SetActive(false);
        telaMultiplayer.transform.Find("menu_proxima").gameObject.SetActive(false);
        telaMultiplayer.transform.Find("menu_voltas_menos").gameObject.SetActive(false);
        telaMultiplayer.transform.Find("menu_voltas_mais").gameObject.SetActive(false);
        telaMultiplayer.transform.Find("menu_ok").gameObject.SetActive(true);
    }

    public static NetworkStartScene getInstance()
    {        
        return instance;
    }
    
    public void MostraTelaClientComOk() 
    {
        telaMultiplayer.GetComponent<MeshRenderer>().material = matMultiplayerClientOk;
        telaMultiplayer.transform.Find("menu_ok").gameObject.SetActive (true);
    }
       
    /// <summary>
    /// Switches a client to the waiting material and hides the OK button; MostraTelaClientComOk
    /// reverses both.
    /// </summary>
    public void MostraTelaClientAguarde() 
    {
        telaMultiplayer.GetComponent<MeshRenderer>().material = matMultiplayerClientAguarde;
        telaMultiplayer.transform.Find ("menu_ok").gameObject.SetActive (false);
    }

    void Update()
    {
        // A host or client that loses its network leaves this scene; a dedicated server skips
        // this.
        if (!isDedicated && !netManager.isNetworkActive)
            SceneManager.LoadScene (netManager.offlineScene);

        // posicao de cada carro na corrida!
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        Principal.OrdenaCarros(ref carros);

        // passa pelos arrays de jogador e esconde todos
        int index = 0;
        // Hides every row first so rows left by cars that are gone do not stay visible; slots 0
        // and 10 are null and skipped.
        foreach (GameObject djogador in dados_jogador)
        {
            if (djogador != null)
            {
                djogador.SetActive(false);
            }
        }

        index = 0;
        foreach (GameObject carro in carros)
        {
            NetworkPlayer player = carro
                .GetComponent<NetworkPlayer>();
            MoveCar moveCar = carro
                .GetComponent<MoveCar>();

            // index is raised before use, so the first car in order fills row 1, and cars past the
            // ninth get no row.
            index++;
            if (index >= 1 && index <= 9)
            {
                GameObject registro = dados_jogador[index];
                registro.SetActive(true);

                // preenche dados do registro
                registro.transform.Find("posicao").GetComponent<TextMesh>().text =
                    string.Empty + moveCar.posicao + "°";

                // Red light while syncPlayerOk is false, green once the player is ready.
                registro.transform.Find("ok").GetComponent<MeshRenderer>()
                    .material = !player.syncPlayerOk ? this.matFarolVermelho : this.matFarolVerde;

                registro.transform.Find  ("minicar").GetComponent<MeshRenderer>()
                    .material.color = player.color;

                registro.transform.Find("nome").GetComponent<TextMesh>()
                    .text = string.Empty + player.syncPlayerName;

                registro.transform.Find("pontos").GetComponent<TextMesh>()
                    .text = string.Empty + player.syncPontos;

                registro.transform.Find("total").GetComponent<TextMesh>()
                    .text = string.Empty + player.syncTotal;

                // syncTempo is read as milliseconds. Example: 83500 becomes a TimeSpan of 1 min
                // 23.5 s before Util.FormatTimeSpan formats it.
                registro.transform.Find("tempo").GetComponent<TextMesh>()
                    .text = string.Empty +
                    (Util.FormatTimeSpan(TimeSpan.FromMilliseconds(player.syncTempo)));
            }
        }
    }
    
    /// <summary>
    /// Eleven slots so rows can be indexed 1-9 by race position; slots 0 and 10 stay null.
    /// </summary>
    private GameObject[] getArrayDadosJogador()
    {
        // dados dos jogadores
        GameObject[] djogador = new GameObject[11];
        djogador[1] =  GameObject.Find ("dados_jogador (1)");
        djogador[2] =  GameObject.Find ("dados_jogador (2)");
        djogador[3] =  GameObject.Find ("dados_jogador (3)");
        djogador[4] =  GameObject.Find ("dados_jogador (4)");
        djogador[5] =  GameObject.Find ("dados_jogador (5)");
        djogador[6] =  GameObject.Find ("dados_jogador (6)");
        djogador[7] =  GameObject.Find ("dados_jogador (7)");
        djogador[8] =  GameObject.Find ("dados_jogador (8)");
        djogador[9] =  GameObject.Find ("dados_jogador (9)");

        return djogador;
    }

}
