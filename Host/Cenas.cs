/*
 * Builds every scene of the game in code: each builder makes the named and tagged objects and
 * components that the game's scripts look up, fills in their fields, and is registered under a
 * scene name that Program loads. Registra must run before any scene is loaded. Quadro is the
 * per-frame entry point: it picks the ground under every active wheel collider from the Pista
 * grid, then lets EngineLoop run the frame. Carro and ObjetoPrincipal build the car and the race
 * rig that both the single-player and the network scenes share.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code with the objects, names, tags, components and inspector values that
/// their scripts look up, and the frame that the engine would run.
/// </summary>
public static class Cenas
{
    public static void Registra()
    {
        // These names are also written into components below. "menu" is the network manager's
        // offlineScene and the options screen's level, and "rede" is the menu's networkSceneName,
        // so renaming one here means renaming it there too.
        EngineLoop.Register("corrida", Corrida);
        EngineLoop.Register("menu", Menu);
        EngineLoop.Register("rede", () => Rede(false));
        EngineLoop.Register("dedicado", () => Rede(true));
        EngineLoop.Register("opcoes", Opcoes);
        EngineLoop.Register("sobre", Sobre);
    }

    /// <summary>
    /// One frame. The engine's physics would find the ground under each wheel: here a wheel over a
    /// cell of the loaded track stands on "asfalto", anywhere else on "grama".
    /// </summary>
    public static void Quadro()
    {
        var grama = GameObject.Find("grama");
        var asfalto = GameObject.Find("asfalto");
        // Only scenes built with ObjetoPrincipal have a "grama" object. In any other scene the
        // loop runs over an empty array, so asfalto is never used while it is null.
        foreach (var roda in grama == null ? new WheelCollider[0] : UnityEngine.Object.FindObjectsOfType<WheelCollider>())
        {
            var p = roda.transform.position;
            // Each track cell is 45 units wide, with columns running along +x and rows along -z. A
            // wheel at (92, 0, -40) gives x = Round(2.04) = 2 and y = Round(0.89) = 1. Math.Round
            // rounds halves to even, so 22.5 units (0.5 cells) gives column 0 and 67.5 units (1.5
            // cells) gives column 2.
            int x = (int)Math.Round(p.x / 45), y = (int)Math.Round(-p.z / 45);
            // The bounds test comes first, so PQuads is never indexed outside cols by rows. Within
            // the bounds, any character above a space counts as track.
            bool naPista = x >= 0 && y >= 0 && x < Pista.cols && y < Pista.rows && Pista.PQuads[x, y] > ' ';
            roda.ground = (naPista ? asfalto : grama).GetComponent<Collider>();
        }
        // Grounds are set before the frame runs, so every script in this frame reads the new ones.
        EngineLoop.Frame();
    }

    static GameObject Novo(string nome, GameObject pai = null)
    {
        var objeto = new GameObject(nome);
        objeto.transform.parent = pai == null ? null : pai.transform;
        return objeto;
    }

    /// <summary>
    /// Each component gets its own new object named nome. To put several components on one object,
    /// add the rest to the returned component's gameObject.
    /// </summary>
    static T Com<T>(string nome, GameObject pai = null) where T : Component
    {
        return Novo(nome, pai).AddComponent<T>();
    }

    static GameObject Chao(string nome)
    {
        var chao = Com<Collider>(nome);
        chao.material = new PhysicMaterial { name = "s_" + nome };
        return chao.gameObject;
    }

    /// <summary>
    /// A race car: body, engine sound, four wheel colliders (front ahead, rear behind) and their
    /// wheel meshes, skid sound, lap counter.
    /// </summary>
    static GameObject Carro(string nome, GameObject pai)
    {
        var carro = Novo(nome, pai);
        // Log and Program's show command find cars by this tag and read ContaVoltas, MoveCar,
        // Rigidbody and AudioSource from each one, so anything tagged carro needs all four.
        carro.tag = "carro";
        carro.AddComponent<Rigidbody>().mass = 20;
        // The engine source is the first AudioSource on the car itself, and the skid sound goes on
        // a child object, so GetComponent<AudioSource> on the car (as in show's pitch) returns
        // this one.
        var motor = carro.AddComponent<AudioSource>();
        var rodas = carro.AddComponent<WheelCar>();
        rodas.frontWheel1 = Roda(carro, "FL", -1.5f, 3);
        rodas.frontWheel2 = Roda(carro, "FR", 1.5f, 3);
        rodas.rearWheel1 = Roda(carro, "RL", -1.5f, -3);
        rodas.rearWheel2 = Roda(carro, "RR", 1.5f, -3);
        rodas.wheelFL = Novo("rodaFL", carro).transform;
        rodas.wheelFR = Novo("rodaFR", carro).transform;
        rodas.wheelRL = Novo("rodaRL", carro).transform;
        rodas.wheelRR = Novo("rodaRR", carro).transform;
        var moveCar = carro.AddComponent<MoveCar>();
        moveCar.scrWeel = rodas;
        moveCar.derrapaSom = Com<AudioSource>("derrapa", carro);
        carro.AddComponent<ContaVoltas>();
        var som = carro.AddComponent<SoundCar>();
        som.rearWheel1 = rodas.rearWheel1;
        som.rearWheel2 = rodas.rearWheel2;
        som.engineSound = motor;
        return carro;
    }

    static WheelCollider Roda(GameObject carro, string nome, float x, float z)
    {
        var roda = Com<WheelCollider>("Wheel" + nome, carro);
        roda.transform.localPosition = new Vector3(x, 0, z);
        return roda;
    }

    /// <summary>
    /// The object with Principal, its countdown and message texts, and the race camera with the
    /// HUD and the minimap.
    /// </summary>
    static GameObject ObjetoPrincipal(bool networkGame, GameObject pista)
    {
        var objeto = Novo("Principal");
        var principal = objeto.AddComponent<Principal>();
        principal.networkGame = networkGame;
        principal.carro = new Material("carro");
        principal.objRefPista = pista;
        principal.textContagem = Com<Text>("contagem").gameObject;
        principal.panelMensagem = Novo("painelMensagem");
        // The panel starts inactive and its message text is a child of it, so GameObject.Find
        // reaches neither until the panel is activated.
        principal.panelMensagem.SetActive(false);
        principal.textMensagem = Com<Text>("mensagem", principal.panelMensagem).gameObject;

        var camera = Novo("MainCamera");
        camera.tag = "MainCamera";
        // In the network scene this camera starts disabled, and the CameraNetwork camera made in
        // Rede is the enabled one.
        camera.AddComponent<Camera>().enabled = !networkGame;
        var velocimetro = Novo("velocimetro", camera);
        velocimetro.AddComponent<MeshRenderer>();
        Com<TextMesh>("vel", velocimetro);
        var status = Novo("status", camera);
        Com<TextMesh>("voltas", status);
        Com<TextMesh>("tempo", status);
        Com<TextMesh>("posicao", status);

        var mapa = Novo("mapa2");
        var mapas = mapa.AddComponent<ChangeMap>().mapas = new[] { Vista("mapa (1)", mapa), Vista("mapa (2)", mapa), Vista("mapa (3)", mapa) };
        mapas[1].SetActive(false);
        mapas[2].SetActive(false);
        Chao("asfalto");
        Chao("grama");
        return objeto;
    }

    /// <summary>
    /// Something seen on screen: a renderer with its own material.
    /// </summary>
    static GameObject Vista(string nome, GameObject pai)
    {
        var vista = Com<MeshRenderer>(nome, pai);
        vista.material = new Material(nome);
        return vista.gameObject;
    }

    static void Corrida()
    {
        var pista = Novo("pista");
        ObjetoPrincipal(false, pista);
        // The five bots and the player start inactive, so searches by name, tag or type, and
        // Quadro, pass over them until they are activated.
        for (int i = 1; i <= 5; i++)
        {
            Carro("carroBot" + i, pista).SetActive(false);
        }
        var jogador = Carro("carroPrincipal", pista);
        jogador.SetActive(false);
        jogador.GetComponent<MoveCar>().isPrincipal = true;
        jogador.GetComponent<MoveCar>().IsBot = false;
        jogador.AddComponent<TransformPosition>();
        var cameraLivre = Novo("CameraLivre");
        cameraLivre.AddComponent<Camera>().enabled = false;
        cameraLivre.AddComponent<MoveCamera>();
    }

    static void Menu()
    {
        var eventos = Com<NetworkEventos>("menu");
        eventos.networkSceneName = "rede";
        // onEndEdit and onClick are assigned whole, not subscribed, so each control has exactly
        // this one handler. Program's type and click commands call these handlers directly.
        Com<InputField>("servidor").onEndEdit = eventos.ChangeServer;
        Botao("criar_servidor", "Criar servidor").onClick = eventos.CreateServer;
        Botao("conectar", "Conectar").onClick = eventos.ConnectClient;
    }

    static Button Botao(string nome, string texto)
    {
        var botao = Com<Button>(nome);
        botao.gameObject.AddComponent<Text>().text = texto;
        return botao;
    }

    /// <summary>
    /// The network race: network manager with the network car as player prefab, the lobby screen
    /// and its buttons, the scoreboard, the race track with its grid, the minimap track, the HUD
    /// and the chat.
    /// </summary>
    static void Rede(bool dedicado)
    {
        var pista = Novo("pista");
        for (int i = 1; i <= 9; i++)
        {
            Novo("startPos (" + i + ")", pista);
        }
        Novo("network_pista");

        var gerente = Novo("NetworkManager");
        var rede = gerente.AddComponent<NetworkManager>();
        rede.offlineScene = "menu";
        // The player prefab is a car built in the scene with no parent and then deactivated. It
        // stays out of active searches while the network manager holds it.
        rede.playerPrefab = Carro("carroRede", null);
        rede.playerPrefab.AddComponent<NetworkPlayer>();
        rede.playerPrefab.GetComponent<MoveCar>().IsBot = false;
        rede.playerPrefab.SetActive(false);

        var principal = ObjetoPrincipal(true, pista);
        var inicio = principal.AddComponent<NetworkStartScene>();
        inicio.netManagerObj = gerente;
        inicio.matMultiplayerServer = new Material("multiplayer_servidor");
        inicio.matMultiplayerClientOk = new Material("multiplayer_ok");
        inicio.matMultiplayerClientAguarde = new Material("multiplayer_aguarde");
        inicio.matFarolVerde = new Material("farol_verde");
        inicio.matFarolVermelho = new Material("farol_vermelho");
        // One flag feeds both fields: "rede" starts neither a server nor a dedicated server, while
        // "dedicado" starts both.
        inicio.StartAsServer = dedicado;
        inicio.StartAsDedicatedServer = dedicado;
        principal.AddComponent<NetworkServerDedicated>();

        var cameraRede = Novo("CameraNetwork");
        cameraRede.AddComponent<Camera>();
        var tela = Novo("multiplayer", cameraRede);
        tela.AddComponent<MeshRenderer>();
        Com<network_pista_anterior>("menu_anterior", tela).gameObject.AddComponent<Collider>();
        Com<network_pista_proxima>("menu_proxima", tela).gameObject.AddComponent<Collider>();
        Com<network_pista_voltas_menos>("menu_voltas_menos", tela).gameObject.AddComponent<Collider>();
        Com<network_pista_voltas_mais>("menu_voltas_mais", tela).gameObject.AddComponent<Collider>();
        Com<network_server_ok>("menu_ok", tela).gameObject.AddComponent<Collider>();
        Com<NetworkSair>("sair", cameraRede).gameObject.AddComponent<Collider>();
        Com<NetworkStop>("parar", cameraRede).gameObject.AddComponent<Collider>();
        Com<NetworkHelp>("ajuda", cameraRede).gameObject.AddComponent<Collider>();

        // These are nine scoreboard rows, one per start position. Their children reuse names such
        // as tempo and posicao, so GameObject.Find returns the first active match in creation
        // order, which is the HUD's object under the camera, made earlier by ObjetoPrincipal.
        for (int i = 1; i <= 9; i++)
        {
            var dados = Novo("dados_jogador (" + i + ")");
            Com<TextMesh>("posicao", dados);
            Com<MeshRenderer>("ok", dados);
            Com<MeshRenderer>("minicar", dados).material = new Material("minicar");
            Com<TextMesh>("nome", dados);
            Com<TextMesh>("pontos", dados);
            Com<TextMesh>("total", dados);
            Com<TextMesh>("tempo", dados);
        }

        var chat = Com<NetworkChat>("chat");
        chat.historyChat = Com<Text>("historico", chat.gameObject);
        chat.scrollbar = Com<Scrollbar>("rolagem", chat.gameObject);
        var campo = Com<InputField>("chat_texto", chat.gameObject);
        // The handler ignores the typed text and passes the field itself, so the chat reads
        // whatever the field holds when the edit ends.
        campo.onEndEdit = texto => chat.OnFinishChat(campo);
    }

    /// <summary>
    /// The axis options: each option is a box whose renderer shows it selected; the preview
    /// squares slide with the tilt.
    /// </summary>
    static void Opcoes()
    {
        var camera = Novo("MainCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -10);
        var eixo = Com<menu_opcoes_controles_eixo>("opcoes");
        eixo.level = "menu";
        // The clickable options form a column at x = -3, one unit apart, from y = 3 down to the OK
        // button at y = -1. The three preview squares sit at x = 0.9 beside the axis rows and get
        // no Collider.
        eixo.opcao_eixo_x = Opcao("opcao_eixo_x", -3, 3, true);
        eixo.opcao_eixo_y = Opcao("opcao_eixo_y", -3, 2, true);
        eixo.opcao_eixo_z = Opcao("opcao_eixo_z", -3, 1, true);
        eixo.opcao_inverter = Opcao("opcao_inverter", -3, 0, true);
        eixo.botao_ok = Opcao("botao_ok", -3, -1, true);
        eixo.opcao_quadrado_x = Opcao("opcao_quadrado_x", 0.9f, 3, false);
        eixo.opcao_quadrado_y = Opcao("opcao_quadrado_y", 0.9f, 2, false);
        eixo.opcao_quadrado_z = Opcao("opcao_quadrado_z", 0.9f, 1, false);
    }

    static GameObject Opcao(string nome, float x, float y, bool clicavel)
    {
        var opcao = Vista(nome, null);
        opcao.transform.localPosition = new Vector3(x, y, 0);
        if (clicavel) opcao.AddComponent<Collider>();
        return opcao;
    }

    static void Sobre()
    {
        Com<menu_opcoes_sobre>("sobre").versao = Com<TextMesh>("versao").gameObject;
    }
}
