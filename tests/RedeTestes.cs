/*
 * Exercises the multiplayer flow through the menu, the network lobby and the dedicated server.
 * Helpers create a host from the menu and join extra NetworkClient connections to the same port;
 * tests then follow the NetworkPlayer sync fields through track choice, lap count, readiness, race
 * start, results and chat. The dedicated server is also started as a separate process to check its
 * command-line port.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class RedeTestes
{
    /// <summary>From the menu, "create server": the network scene as host.</summary>
    static NetworkPlayer CriaServidor()
    {
        Jogo.Carrega("menu");
        Program.Clica(GameObject.Find("criar_servidor"));
        Jogo.Quadros(1);
        Assert.Equal("rede", EngineLoop.scene);
        return NetworkPlayer.GetNetworkLocalPlayer();
    }

    /// <summary>
    /// Opens one more client on the port in use, steps a frame, and returns the NetworkPlayer of
    /// its first player controller.
    /// </summary>
    static NetworkPlayer Conecta()
    {
        var outro = new NetworkClient();
        Assert.True(outro.Connect("localhost", NetworkManager.singleton.networkPort));
        Jogo.Quadros(1);
        return outro.connection.playerControllers[0].gameObject.GetComponent<NetworkPlayer>();
    }

    static void Clica(string nome)
    {
        Program.Clica(GameObject.Find(nome));
    }

    [Fact]
    public void MenuCriaServidorOuConectaComOEnderecoDigitado()
    {
        Jogo.Carrega("menu");
        // The port is taken from the text after the colon; the empty entry that follows keeps
        // 7790.
        Program.Digita("servidor", "localhost:7790");
        Program.Digita("servidor", string.Empty); // empty keeps the last address
        Clica("criar_servidor");
        Jogo.Quadros(1);
        Assert.Equal("rede", EngineLoop.scene);
        Assert.Equal(7790, NetworkManager.singleton.networkPort);
        Assert.True(NetworkManager.singleton.isNetworkActive);
        Assert.True(NetworkPlayer.GetNetworkLocalPlayer().isServer);
        Assert.True(GameObject.Find("menu_proxima").activeSelf);

        Jogo.Carrega("menu");
        // With no server on 7791 the connection fails and the client is back in the menu within
        // two frames.
        Program.Digita("servidor", "localhost:7791");
        Clica("conectar"); // no server on that port: back to the offline scene
        Jogo.Quadros(2);
        Assert.Equal("menu", EngineLoop.scene);
    }

    [Fact]
    public void ServidorDedicadoComecaSemJogadorEClienteSemServidorVolta()
    {
        // The dedicated scene serves without a local player, so neither players nor cars exist.
        Jogo.Carrega("dedicado");
        Jogo.Quadros(2);
        Assert.Equal("dedicado", EngineLoop.scene);
        Assert.True(NetworkManager.singleton.isNetworkActive);
        Assert.Equal(0, NetworkManager.singleton.numPlayers);
        Assert.Empty(GameObject.FindGameObjectsWithTag("carro"));

        Jogo.Carrega("rede"); // a client that finds no server
        Assert.Equal("menu", EngineLoop.scene);

        // The dedicated server's build takes port= from its command line among other arguments.
        using var servidor = Process.Start(new ProcessStartInfo("dotnet", "Host.dll dedicado modo=1 port=7779 nome=x")
            { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
        // "show" is sent and stdin closed; stdout must begin with the scene name and stderr must
        // report the port.
        servidor.StandardInput.WriteLine("show");
        servidor.StandardInput.Close();
        Assert.StartsWith("scene dedicado", servidor.StandardOutput.ReadToEnd());
        Assert.Contains("param port received 7779", servidor.StandardError.ReadToEnd());
    }

    [Fact]
    public void LobbyTrocaPistaEVoltasEOkDoHostComecaParaTodos()
    {
        var host = CriaServidor();
        // The track list wraps: next from "sorte" gives "pista0", and two steps back from there
        // give "kamikase"; start slot 1 follows the loaded track.
        Assert.Equal("sorte", host.syncNomePista);
        Clica("menu_proxima");
        Assert.Equal("pista0", host.syncNomePista);
        Assert.Equal(Pista.Posicao[1].ToString(), GameObject.Find("pista").transform.Find("startPos (1)").localPosition.ToString());
        Clica("menu_anterior");
        Clica("menu_anterior");
        Assert.Equal("kamikase", host.syncNomePista);
        // Only one start piece may stay under "pista" after switching tracks.
        Assert.Single(GameObject.FindGameObjectsWithTag("peca-pista").Where(p => p.name.StartsWith("f1largada")), p => p.transform.parent.gameObject.name == "pista");

        Clica("menu_voltas_mais");
        Assert.Equal(3, Principal.voltas);
        // Four decrements from 3 stop at 1, the lowest lap count.
        for (int i = 0; i < 4; i++) Clica("menu_voltas_menos");
        Assert.Equal(1, Principal.voltas);

        var outro = Conecta();
        Assert.True(GameObject.Find("dados_jogador (2)").activeSelf);
        Clica("menu_ok");
        // The host's ok starts the game for the host and the joined client alike, lights its row
        // green and swaps to the main camera.
        Assert.True(host.syncPlayerOk && host.syncGameStarted && outro.syncGameStarted);
        Assert.Equal("farol_verde", GameObject.Find("dados_jogador (1)").transform.Find("ok").GetComponent<MeshRenderer>().material.name);
        Assert.True(Jogo.Pega<Camera>("MainCamera").enabled);
        Assert.False(Jogo.Pega<Camera>("CameraNetwork").enabled);
        Assert.True(Jogo.Ate(() => Principal.Valendo, 5));
    }

    [Fact]
    public void DedicadoParadoProntoCorridaResultadoProximaPista()
    {
        Jogo.Carrega("dedicado");
        Jogo.Quadros(2);
        var jogador = Conecta();
        Jogo.Quadros(1);
        Assert.Equal("sorte", jogador.syncNomePista);
        Principal.voltas = 1;
        Clica("menu_ok");
        Assert.True(jogador.syncPlayerOk);
        Assert.Equal("multiplayer_aguarde", Jogo.Pega<MeshRenderer>("multiplayer").material.name);
        var pronto = DateTime.Now;
        Assert.True(Jogo.Ate(() => jogador.syncGameStarted, 15));
        // The race starts between 9.5 and 12 seconds after the ok, and a client joining mid-race
        // starts at once.
        Assert.InRange((DateTime.Now - pronto).TotalSeconds, 9.5, 12);

        var atrasado = Conecta(); // joins during the race
        Jogo.Quadros(1);
        Assert.True(atrasado.syncGameStarted);

        jogador.GetComponent<MoveCar>().IsBot = true; // the robot drives
        Assert.True(Jogo.Ate(() => Principal.CorridaTerminou, 30));
        var fim = DateTime.Now;
        Assert.True(Jogo.Ate(() => !jogador.syncGameStarted, 15));
        // About ten seconds after the finish the game stops, the next track "pista0" is chosen,
        // readiness is cleared and the lobby camera returns.
        Assert.InRange((DateTime.Now - fim).TotalSeconds, 9.5, 12);
        Assert.Equal("pista0", jogador.syncNomePista);
        Assert.False(jogador.syncPlayerOk);
        Assert.True(Jogo.Pega<Camera>("CameraNetwork").enabled);
    }

    [Fact]
    public void ChegadaDaPosicaoPontosTotalETempoAoPlacar()
    {
        var host = CriaServidor();
        Conecta();
        Principal.voltas = 1;
        for (int corrida = 1; corrida <= 2; corrida++)
        {
            Clica("menu_ok");
            host.GetComponent<MoveCar>().IsBot = true; // the robot drives
            Assert.True(Jogo.Ate(() => host.syncPosServer == 1, 30));
            // First place earns 9 points, so the total after race n is 9 × n; the row shows the
            // time formatted from syncTempo milliseconds.
            Assert.Equal(9, host.syncPontos);
            Assert.Equal(9 * corrida, host.syncTotal);
            Jogo.Quadros(1);
            var linha = GameObject.Find("dados_jogador (1)").transform;
            Assert.Equal("1°", linha.Find("posicao").GetComponent<TextMesh>().text);
            Assert.Equal("9", linha.Find("pontos").GetComponent<TextMesh>().text);
            Assert.Equal((9 * corrida).ToString(), linha.Find("total").GetComponent<TextMesh>().text);
            Assert.Equal(Util.FormatTimeSpan(TimeSpan.FromMilliseconds(host.syncTempo)), linha.Find("tempo").GetComponent<TextMesh>().text);
            Assert.True(host.syncTempo > 0);
        }
    }

    [Fact]
    public void ChatVoltaParaOHistoricoComONome()
    {
        CriaServidor();
        Principal.nomePrincipal = "Ana";
        // The sent line returns to the history as name, colon and text with a newline, the input
        // field is cleared, and the name is emptied again for other tests.
        Program.Digita("chat_texto", "oi");
        Principal.nomePrincipal = string.Empty;
        Assert.Equal("Ana: oi\n", Jogo.Pega<Text>("historico").text);
        Assert.Equal(string.Empty, Jogo.Pega<InputField>("chat_texto").text);
    }

    [Fact]
    public void EscVoltaAoLobbyEPararVoltaAoMenu()
    {
        var host = CriaServidor();
        Clica("menu_ok");
        Assert.True(Jogo.Ate(() => Principal.Valendo, 5));
        // Escape mid-race returns everyone to the lobby; "parar" then goes back to the menu.
        Program.Tecla("Escape");
        Assert.False(host.syncGameStarted);
        Assert.False(Principal.Valendo);
        Assert.True(Jogo.Pega<Camera>("CameraNetwork").enabled);
        Assert.True(GameObject.Find("menu_ok").activeSelf);

        Clica("parar");
        Jogo.Quadros(1);
        Assert.Equal("menu", EngineLoop.scene);
    }
}
