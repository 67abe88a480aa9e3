using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked part of each player's car. The SyncVar properties (NetworksyncX) and the command
/// and RPC senders (CallCmdX, CallRpcX) are written here in the form the networking layer's code
/// generation gives them: a property sets the synced field and runs its hook, a sender runs the
/// command on the server.
/// </summary>
public class NetworkPlayer : NetworkBehaviour
{
    [SyncVar(hook = "OnGameStarted")]
    public bool syncGameStarted;
    [SyncVar]
    public bool syncPlayerOk;
    [SyncVar]
    public string syncPlayerName;
    [SyncVar]
    public int syncPontos;
    [SyncVar]
    public int syncTotal;
    [SyncVar]
    public double syncTempo;
    [SyncVar(hook = "OnPosServer")]
    public int syncPosServer;
    [SyncVar(hook = "OnNomePista")]
    public string syncNomePista;
    [SyncVar(hook = "OnVoltas")]
    public int syncVoltas;
    [SyncVar]
    public Color color;

    public bool NetworksyncGameStarted
    {
        get { return syncGameStarted; }
        set { OnGameStarted(value); }
    }

    public int NetworksyncPontos
    {
        get { return syncPontos; }
        set { syncPontos = value; }
    }

    public double NetworksyncTempo
    {
        get { return syncTempo; }
        set { syncTempo = value; }
    }

    public int NetworksyncPosServer
    {
        get { return syncPosServer; }
        set { OnPosServer(value); }
    }

    public string NetworksyncNomePista
    {
        get { return syncNomePista; }
        set { OnNomePista(value); }
    }

    public int NetworksyncVoltas
    {
        get { return syncVoltas; }
        set { OnVoltas(value); }
    }

    /// <summary>
    /// The player that this process owns.
    /// </summary>
    public static NetworkPlayer GetNetworkLocalPlayer()
    {
        return Procura(false);
    }

    /// <summary>
    /// The host's own player: owned by this process, which is the server.
    /// </summary>
    public static NetworkPlayer GetNetworkServerPlayer()
    {
        return Procura(true);
    }

    private static NetworkPlayer Procura(bool servidor)
    {
        foreach (var carro in GameObject.FindGameObjectsWithTag("carro"))
        {
            var player = carro.GetComponent<NetworkPlayer>();
            if (player.isLocalPlayer && (player.isServer || !servidor))
            {
                return player;
            }
        }

        return null;
    }

    private static NetworkServerDedicated Servidor()
    {
        return Principal.GetInstance().GetComponent<NetworkServerDedicated>();
    }

    /// <summary>
    /// The host is the server whose player was chosen to create the server in the menu.
    /// </summary>
    private bool IsHost()
    {
        return isLocalPlayer && NetworkEventos.isServer;
    }

    public override void OnStartLocalPlayer()
    {
        GetComponent<MoveCar>().isPrincipal = true;
        CallCmdJogador(Principal.nomePrincipal, Principal.corPrincipal);
        if (IsHost())
        {
            Servidor().MostraPista();
        }
    }

    public void PistaAnterior()
    {
        CallCmdPista(-1);
    }

    public void PistaProxima()
    {
        CallCmdPista(1);
    }

    public void PistaVoltasMais()
    {
        CallCmdVoltas(1);
    }

    public void PistaVoltasMenos()
    {
        CallCmdVoltas(-1);
    }

    public void PlayerOk()
    {
        CallCmdPlayerOk();
        if (!IsHost())
        {
            NetworkStartScene.getInstance().MostraTelaClientAguarde();
        }
    }

    public void PistaStop()
    {
        CallCmdPistaStop();
    }

    public void CallCmdJogador(string nome, Color cor) { CmdJogador(nome, cor); }
    public void CallCmdPista(int passo) { CmdPista(passo); }
    public void CallCmdVoltas(int passo) { CmdVoltas(passo); }
    public void CallCmdPlayerOk() { CmdPlayerOk(); }
    public void CallCmdPistaStop() { CmdPistaStop(); }
    public void CallCmdSendChat(string texto) { CmdSendChat(texto); }
    public void CallCmdTerminou(double ms, int voltas) { CmdTerminou(ms, voltas); }
    public void CallRpcReceiveChat(string texto) { RpcReceiveChat(texto); }

    [Command]
    void CmdJogador(string nome, Color cor)
    {
        syncPlayerName = nome;
        color = cor;
    }

    [Command]
    void CmdPista(int passo)
    {
        if (passo < 0)
        {
            Servidor().PistaAnterior();
        }
        else
        {
            Servidor().PistaProxima();
        }

        Servidor().MostraPista();
    }

    [Command]
    void CmdVoltas(int passo)
    {
        NetworksyncVoltas = Math.Max(1, Principal.voltas + passo);
    }

    /// <summary>
    /// The host's OK starts the race for every car, as the dedicated server does.
    /// </summary>
    [Command]
    void CmdPlayerOk()
    {
        syncPlayerOk = true;
        if (IsHost())
        {
            Servidor().PistaOk();
        }
    }

    [Command]
    void CmdPistaStop()
    {
        NetworksyncGameStarted = false;
    }

    [Command]
    void CmdSendChat(string texto)
    {
        CallRpcReceiveChat(texto);
    }

    /// <summary>
    /// Ranks the player by finishing order in this race and gives it the points of that place.
    /// </summary>
    [Command]
    void CmdTerminou(double ms, int voltas)
    {
        var pontuacao = new Pontuacao();
        pontuacao.carro = gameObject;
        pontuacao.networkPlayer = this;
        pontuacao.moveCar = GetComponent<MoveCar>();
        pontuacao.tempo = TimeSpan.FromMilliseconds(ms);
        Principal.listPontuacao.Add(pontuacao);

        NetworksyncPosServer = Principal.listPontuacao.Count;
        syncPontos = Principal.pontosPorPosicao[syncPosServer];
        syncTotal += syncPontos;
        syncTempo = ms;
        pontuacao.pontos = syncPontos;
        pontuacao.total = syncTotal;
        Debug.Log(string.Format("Terminou >>> ; ({0}); voltas={1} tempo={2} posicao={3}", syncPlayerName, voltas, Util.FormatTimeSpan(pontuacao.tempo), syncPosServer));
    }

    [ClientRpc]
    void RpcReceiveChat(string texto)
    {
        FindObjectOfType<NetworkChat>().OnReceiveNewChat(texto);
    }

    /// <summary>
    /// Started: the car goes to its grid slot and its owner's race starts, seen from the race
    /// camera. Stopped: the car stops, its ready flag clears and its owner sees the lobby again.
    /// </summary>
    void OnGameStarted(bool iniciado)
    {
        syncGameStarted = iniciado;
        if (iniciado)
        {
            var carros = GameObject.FindGameObjectsWithTag("carro");
            var largada = GameObject.Find("pista").transform.Find("startPos (" + Math.Min(9, Array.IndexOf(carros, gameObject) + 1) + ")");
            transform.position = largada.position;
            transform.rotation = largada.rotation;
            if (isLocalPlayer)
            {
                Principal.GetInstance().Iniciar();
            }
        }
        else
        {
            syncPlayerOk = false;
            GetComponent<MoveCar>().StopImediately();
            if (isLocalPlayer)
            {
                Principal.Valendo = false;
                NetworkStartScene.getInstance().MostraTelaClientComOk();
            }
        }

        if (isLocalPlayer)
        {
            GameObject.Find("MainCamera").GetComponent<Camera>().enabled = iniciado;
            GameObject.Find("CameraNetwork").GetComponent<Camera>().enabled = !iniciado;
        }
    }

    void OnPosServer(int posicao)
    {
        syncPosServer = posicao;
        GetComponent<MoveCar>().posicaoServer = posicao;
    }

    /// <summary>
    /// A client whose shown track differs loads the server's track; on the server it is already
    /// built.
    /// </summary>
    void OnNomePista(string nomePista)
    {
        var anterior = syncNomePista;
        syncNomePista = nomePista;
        if (isLocalPlayer && !isServer && nomePista != anterior)
        {
            Principal.nPista = Array.IndexOf(Principal.nomesPistas, nomePista);
            Servidor().MostraPista();
        }
    }

    void OnVoltas(int voltas)
    {
        syncVoltas = voltas;
        Principal.voltas = voltas;
    }
}
