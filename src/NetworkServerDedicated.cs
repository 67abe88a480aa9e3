/*
 * Runs the race cycle of a dedicated server as a per-frame state machine: no players
 * (NENHUMJOGADOR), waiting on a freshly loaded track (PARADO), ready countdown (OK), racing
 * (JOGANDO) and results (TERMINOU), then back to PARADO on the next track. Start decides whether
 * this instance is dedicated; without that, Update only mirrors the state and timers into the
 * public fields. The track index lives in the static Principal.nPista and Principal.nomesPistas,
 * shared by PistaAnterior, PistaProxima and MostraPista. Each car's NetworkPlayer fields are
 * written to start, reset or stop it, and cars are found anew each time by the "carro" tag.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class NetworkServerDedicated : MonoBehaviour
{ 
    /// <summary>
    /// Set only in Start; while false, Update changes no state.
    /// </summary>
    private bool isDedicatedServer;

    private DateTime inicioJogoParado = DateTime.Now;
    private DateTime inicioJogoOk = DateTime.Now;
    private DateTime inicioCorridaTerminou = DateTime.Now;

    private EstadoJogo estadoJogo;
    
    /// <summary>
    /// Seconds spent in OK before PistaOk starts the race; the comparison is a strict greater-than,
    /// so the race begins in the first frame past 10 seconds.
    /// </summary>
    private int TEMPO_LIMITE_JOGO_OK = 10; // segundos antes do inicio do jogo apos os players se conectarem
    
    /// <summary>
    /// Seconds the results stay up in TERMINOU before the server stops the cars and moves to the
    /// next track.
    /// </summary>
    private int TEMPO_LIMITE_CORRIDA_TERMINOU = 10; // segundos antes de parar exibir o resultado da corrida

    /// <summary>
    /// These four are refreshed every frame from the state, so they can be watched in the Inspector
    /// even when this instance is not dedicated.
    /// </summary>
    public string Estado;
    public int timerOk;
    public int timerTerminou;
    public bool terminou;

    /// <summary>
    /// The order of the checks in Update, not the order of these values, decides which transitions
    /// can happen within one frame.
    /// </summary>
    enum EstadoJogo
    {
        NENHUMJOGADOR, PARADO, OK, JOGANDO, TERMINOU
    }

    void Start()
    {
        NetworkStartScene scene = Principal.GetInstance().GetComponent<NetworkStartScene>();
        // Only an instance with no client or server running yet, set both as server and as
        // dedicated server, drives the state machine.
        if (!NetworkEventos.isServer &&
            !NetworkEventos.isClient && 
             scene.StartAsServer && 
             scene.StartAsDedicatedServer)
        {
            isDedicatedServer = true;
            // Loads the name list into Principal.nomesPistas; the index it leaves is replaced when
            // the first player arrives, because that transition sets nPista to -1.
            PistaAnterior();
        }
    }

    void Update()
    {
        DateTime now = DateTime.Now;
        Estado = estadoJogo+"";
        // Example: 4 seconds into OK gives timerOk 4; any other state gives 0.
        timerOk = estadoJogo == EstadoJogo.OK ? (int)(now - inicioJogoOk).TotalSeconds : 0;
        timerTerminou = estadoJogo == EstadoJogo.TERMINOU  ? (int)(now - inicioCorridaTerminou).TotalSeconds : 0;
        terminou = Principal.CorridaTerminou;

        // A player count of 0 forces NENHUMJOGADOR from any state, even mid-race, and the next
        // check cannot fire in the same frame because it needs a player.
        if (isDedicatedServer)
        {
            // verifica numero de jogadores conectados
            if (NetworkManager.singleton.numPlayers == 0)
                estadoJogo = EstadoJogo.NENHUMJOGADOR;

            // mudando de jogador para parado
            if (estadoJogo == EstadoJogo.NENHUMJOGADOR &&
                NetworkManager.singleton.numPlayers > 0)
            {
                estadoJogo = EstadoJogo.PARADO;
                inicioJogoParado = DateTime.Now;

                // Setting -1 makes PistaProxima land on index 0, so each new session starts from
                // the first track name.
                Principal.nPista = -1;

                PistaProxima();
                // MostraPista must follow PistaProxima, since it reads the name at
                // Principal.nPista.
                MostraPista();
            }

            // This check comes before the PARADO to OK check, so a finished race becomes TERMINOU
            // in this frame and its results timer starts now.
            if (estadoJogo == EstadoJogo.JOGANDO)
            {
                if (Principal.CorridaTerminou)
                {
                    estadoJogo = EstadoJogo.TERMINOU;
                    inicioCorridaTerminou = DateTime.Now;
                }
                else
                {
                    Principal.CalculaPosicoes();
                    // pode receber novos jogadores durante o jogo (e garante a posicao no caso de um jogador desconectar)
                    TestaCarrosOk();

                }
            }

            // mudando de parado para ok
            if (estadoJogo == EstadoJogo.PARADO &&
                PlayersOk())
            {
                // A PARADO reached earlier in this frame, including the switch from NENHUMJOGADOR,
                // can already become OK here because this check follows it.
                inicioJogoOk = DateTime.Now;
                estadoJogo = EstadoJogo.OK;
            }

            // mudando de ok para jogando
            if (estadoJogo == EstadoJogo.OK)
            {
                // A drop below the ready quorum falls back to PARADO, and the race starts only
                // from OK.
                if (!PlayersOk())
                {
                    estadoJogo = EstadoJogo.PARADO;
                    inicioJogoParado = DateTime.Now;
                }

                // Uses the frame's now, so right after inicioJogoOk is set the span is near zero
                // and cannot start the race in the same frame.
                TimeSpan span = now - inicioJogoOk;
                // Rechecking the state skips the start when the quorum check just fell back to
                // PARADO.
                if (estadoJogo == EstadoJogo.OK && span.TotalSeconds > TEMPO_LIMITE_JOGO_OK)
                {
                    PistaOk();
                    estadoJogo= EstadoJogo.JOGANDO;
                    // Clears the finish flag so the JOGANDO branch on the next frame does not see
                    // the previous race's result.
                    Principal.CorridaTerminou = false;
                }
            }

            // depois de mostrar o resultado da corrida volta para parado e desliga os carros
            if (estadoJogo == EstadoJogo.TERMINOU)
            {
                TimeSpan span = now - inicioCorridaTerminou;
                if (span.TotalSeconds > TEMPO_LIMITE_CORRIDA_TERMINOU)
                {
                    estadoJogo = EstadoJogo.PARADO;
                    inicioJogoParado = DateTime.Now;

                    // Order matters: stop the current cars, advance the index with wrap-around,
                    // then load and show the new track.
                    PistaStop();
                    PistaProxima();
                    MostraPista();
                }
            }
        }
    }

    /// <summary>
    /// Starts every tagged car with a fresh score, time and lap count, then calls Principal's
    /// Iniciar.
    /// </summary>
    public void PistaOk()
    {
        // for cada carro que estiver na pista
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        foreach(GameObject carro in carros)
        {
            CarroOk(carro);
        }
        
        Principal.GetInstance().Iniciar();
    }

    /// <summary>
    /// Marks one car as started, zeroes its points, time and position fields, then resets its
    /// ContaVoltas and MoveCar components; used at race start and for cars that join later.
    /// </summary>
    private void CarroOk(GameObject carro)
    {               
        // pode comecar
        carro.GetComponent<NetworkPlayer>().NetworksyncGameStarted = true;
        carro.GetComponent<NetworkPlayer>().NetworksyncPontos = 0;
        carro.GetComponent<NetworkPlayer>().NetworksyncTempo = 0;
        carro.GetComponent<NetworkPlayer>().NetworksyncPosServer = 0;

        carro.GetComponent<ContaVoltas>().Reset();
        carro.GetComponent<MoveCar>().Reset();
    }

    /// <summary>
    /// Runs on each racing frame, so any car whose syncGameStarted is false, such as one that
    /// joined mid-race, is started with zeroed values instead of waiting for the next race.
    /// </summary>
    private void TestaCarrosOk()
    {
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        foreach(GameObject carro in carros)
        {
            if (!carro.GetComponent<NetworkPlayer>().syncGameStarted)
            {
                CarroOk(carro);
            }
        }
    }

    /// <summary>
    /// Only clears the started flag; scores and times stay until the next CarroOk.
    /// </summary>
    private void PistaStop()
    {
        // for cada carro que estiver na pista
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        foreach(GameObject carro in carros)
        {               
            carro.GetComponent<NetworkPlayer>().NetworksyncGameStarted = false;
        }
    }

    /// <summary>
    /// Needs Principal.nomesPistas loaded and nPista in range. Sends the name to each car, rebuilds
    /// the track under both "pista" and "network_pista", scales the minimap copy and moves the nine
    /// start markers.
    /// </summary>
    public void MostraPista()
    {
        string nomePista = Principal.nomesPistas[Principal.nPista];

        // for cada carro que estiver na pista
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        foreach(GameObject carro in carros)
        {               
            // passa o nome da pista
            NetworkPlayer player = carro.GetComponent<NetworkPlayer>();
            player.NetworksyncNomePista = nomePista;
        }

        GameObject objPista = GameObject.Find("pista");
        GameObject objNetworkPista = GameObject.Find("network_pista");

        // exclui pista atual
        GameObject[] pieces = GameObject.FindGameObjectsWithTag("peca-pista");
        // The tagged pieces are collected before CarregaPista creates new ones, so only the old
        // track is destroyed; Unity carries out Destroy at the end of the frame.
        foreach (GameObject g in pieces)
            Destroy(g);

        // monta os pedacos de pista
        Pista.CarregaPista(objPista, nomePista);
        // The second load gives network_pista its own pieces and rewrites Pista's static path and
        // start positions with the same values, since they come from the same track file.
        Pista.CarregaPista(objNetworkPista, nomePista);
        
        Util.SetLayerRecursively(objNetworkPista, objNetworkPista.layer);

        // objNetworkPista é usado para mostrar o minimapa 
        float limX = 7f / Pista.rows;
        float limY = 8f / Pista.cols;

        // The scale fits the grid into the minimap using the smaller of 7/rows and 8/cols, times
        // 0.012. Example: 14 rows and 20 cols give 0.5 and 0.4, so the scale is 0.4 × 0.012 =
        // 0.0048.
        float adjust = limX;
        if (adjust > limY)
            adjust = limY;
        adjust = adjust * 0.012f;

        objNetworkPista.transform.localScale = new Vector3(adjust, adjust, adjust);

        // Markers 1-9 take Posicao[1..9] from the last CarregaPista; Posicao[10] is not placed
        // here.
        Posiciona("startPos (1)", 1);
        Posiciona("startPos (2)", 2);
        Posiciona("startPos (3)", 3);
        Posiciona("startPos (4)", 4);
        Posiciona("startPos (5)", 5);
        Posiciona("startPos (6)", 6);
        Posiciona("startPos (7)", 7);
        Posiciona("startPos (8)", 8);
        Posiciona("startPos (9)", 9);
    }

    /// <summary>
    /// Finds the child named nomeCarro under "pista", then sets its local position and a yaw of
    /// iniDir degrees about the Y axis.
    /// </summary>
    private void Posiciona(string nomeCarro, int pos)
    {
        GameObject objPista = GameObject.Find("pista");
        
        Transform pos1 = objPista.transform.Find(nomeCarro);
        pos1.localPosition = Pista.Posicao[pos];
        pos1.localRotation = Quaternion.AngleAxis(Pista.iniDir, Vector3.up);
    }
    
    /// <summary>
    /// Steps the index back and wraps below zero to the last name, loading the name list on first
    /// use. Example: with 12 names, index 0 becomes -1 and then 11.
    /// </summary>
    public void PistaAnterior() 
    {
        Principal.nPista--;
        
        if (Principal.nomesPistas == null)
            Principal.nomesPistas = Pista.GetNomesPistas();
        
        if (Principal.nPista < 0)
            Principal.nPista = Principal.nomesPistas.Length - 1;
    }

    /// <summary>
    /// Steps forward and wraps past the end to 0. Example: with 12 names, index 11 becomes 12 and
    /// then 0.
    /// </summary>
    public void PistaProxima()
    {
        Principal.nPista++;

        if (Principal.nomesPistas == null)
            Principal.nomesPistas = Pista.GetNomesPistas();

        if (Principal.nPista > Principal.nomesPistas.Length-1)
            Principal.nPista = 0;
    }

    /// <summary>
    /// Colors the child f1carroCap/Carro from a hex string given without the leading '#'.
    /// </summary>
    private void ChangePlayerColor(Transform player, string rgb)
    {
        Color cor;
        ColorUtility.TryParseHtmlString("#"+rgb, out cor);

        Transform carro = player.Find ("f1carroCap").Find ("Carro");
        MeshRenderer meshRender = carro.GetComponent<MeshRenderer>();
        meshRender.material.color = cor;
    }

    /// <summary>
    /// True when at least half the tagged cars report syncPlayerOk. Example: 3 cars need 2 (2×2 = 4
    /// ≥ 3), and 4 cars also need 2. With no cars it returns true (0 ≥ 0).
    /// </summary>
    private bool PlayersOk()
    {
        int nOk = 0;
        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        foreach (GameObject carro in carros)
        {
            if (carro.GetComponent<NetworkPlayer>().syncPlayerOk)
            {
                nOk++;
            }
        }

        return (nOk * 2 >= carros.Length);
    }
}
