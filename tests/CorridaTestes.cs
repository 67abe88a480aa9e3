/*
 * Drives the race scene end to end through a test harness: each test loads a scene with
 * Jogo.Carrega, advances frames with Jogo.Quadros or waits on a condition with Jogo.Ate, simulates
 * keys through Program, and then reads component fields, on-screen text and the GUI.drawn list.
 * The tests share static game state such as Principal.voltas, Principal.Valendo and PlayerPrefs,
 * so a test that changes preferences clears them before its asserts. Positions and directions
 * assume the default "sorte" track, where the start grid faces -x and the finish line crosses z
 * -90 at x 135.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CorridaTestes
{
    /// <summary>
    /// Looks the player's car up by object name on every call, so it always refers to the car in
    /// the scene loaded most recently.
    /// </summary>
    static MoveCar Jogador()
    {
        return Jogo.Pega<MoveCar>("carroPrincipal");
    }

    /// <summary>
    /// Fails the test unless Principal.Valendo turns true within the limit of 5 given to Jogo.Ate.
    /// </summary>
    static void EsperaLargada()
    {
        Assert.True(Jogo.Ate(() => Principal.Valendo, 5));
    }

    [Fact]
    public void CorridaContaAsVoltasAteAMensagemFinal()
    {
        Jogo.Carrega("corrida");
        // The countdown shows "3" right after loading and must reach "2" within the limit of 2.
        Assert.Equal("3", Jogo.Pega<Text>("contagem").text);
        Assert.True(Jogo.Ate(() => Jogo.Pega<Text>("contagem").text == "2", 2));
        var jogador = Jogador();
        jogador.IsBot = true; // the robot drives the player's car
        // Lap count above Principal.voltas means the player has finished; one more frame is
        // stepped so the end message is in place before it is read.
        Assert.True(Jogo.Ate(() => jogador.GetVoltas() > Principal.voltas, 60));
        Jogo.Quadros(1);
        var mensagem = Jogo.Pega<Text>("mensagem").text;
        // Only first place opens with "Parabéns!", every other place with "Fim de Jogo."; both end
        // with the place, e.g. "3º Lugar" when posicao is 3.
        Assert.StartsWith(jogador.posicao == 1 ? "Parabéns!" : "Fim de Jogo.", mensagem);
        Assert.EndsWith(jogador.posicao + "º Lugar", mensagem);
        // Each car tagged "carro" must have completed at least two laps, and its name is the
        // failure message.
        foreach (var carro in GameObject.FindGameObjectsWithTag("carro"))
            Assert.True(carro.GetComponent<ContaVoltas>().voltas >= 2, carro.name);

        Jogo.Carrega("sobre"); // no Principal here: one is made that starts no race
        Assert.False(Principal.GetInstance().enabled);
    }

    [Fact]
    public void SetasAceleramEspacoFreiaRViraOCarro()
    {
        Jogo.Carrega("corrida");
        EsperaLargada();
        var corpo = Jogador().GetComponent<Rigidbody>();
        // With the up arrow held for 100 frames the car must exceed speed 10 and travel more than
        // 30 units toward -x.
        float x = corpo.transform.position.x;
        Program.Segura("UpArrow", true);
        Jogo.Quadros(100);
        Program.Segura("UpArrow", false);
        float velocidade = corpo.velocity.magnitude;
        Assert.True(velocidade > 10);
        Assert.True(corpo.transform.position.x < x - 30); // the grid faces -x on "sorte"

        // Holding space for 30 frames must cut speed by more than 5.
        Program.Segura("Space", true);
        Jogo.Quadros(30);
        Program.Segura("Space", false);
        Assert.True(corpo.velocity.magnitude < velocidade - 5);

        // The down arrow first brakes the car below 0.5; held for 60 more frames it then drives it
        // backward toward +x.
        Program.Segura("DownArrow", true);
        Assert.True(Jogo.Ate(() => corpo.velocity.magnitude < 0.5f, 5));
        x = corpo.transform.position.x;
        Jogo.Quadros(60);
        Program.Segura("DownArrow", false);
        Assert.True(corpo.transform.position.x > x + 1); // reverse at a stop

        Program.Tecla("R");
        Jogo.Quadros(1); // the car turns over on the step after the release
        // Flipping is checked as a z rotation of 180 degrees within 0.1.
        Assert.InRange(corpo.transform.rotation.eulerAngles.z, 179.9f, 180.1f);
    }

    [Fact]
    public void BotoesNaTelaSeguemAsPreferencias()
    {
        // With "B" for both preferences four on-screen buttons are drawn; their labels are picked
        // out of GUI.drawn by the leading "[".
        PlayerPrefs.SetString("acelerar", "B");
        PlayerPrefs.SetString("virar", "B");
        Jogo.Carrega("corrida");
        EsperaLargada();
        Assert.Equal(new[] { "[^]", "[v]", "[<]", "[>]" }, GUI.drawn.Where(t => t.StartsWith("[")));
        Program.Segura("^", true);
        Program.Segura(">", true);
        Jogo.Quadros(50);
        Assert.True(Jogador().GetComponent<Rigidbody>().velocity.magnitude > 5);
        Assert.InRange(Jogador().transform.rotation.eulerAngles.y, 271, 359); // turning right from 270

        // With "A" and "I" only "[v]" is drawn, yet the car passes speed 5 after 50 frames with no
        // key held.
        PlayerPrefs.SetString("acelerar", "A");
        PlayerPrefs.SetString("virar", "I");
        Jogo.Carrega("corrida");
        EsperaLargada();
        Jogo.Quadros(50);
        // The preferences are cleared before the asserts, so a failing assert cannot leave them
        // set for later tests.
        PlayerPrefs.SetString("acelerar", string.Empty);
        PlayerPrefs.SetString("virar", string.Empty);
        Assert.Equal(new[] { "[v]" }, GUI.drawn.Where(t => t.StartsWith("[")));
        Assert.True(Jogador().GetComponent<Rigidbody>().velocity.magnitude > 5);
    }

    [Fact]
    public void HudMostraVelocidadeVoltasTemposEPosicao()
    {
        Jogo.Carrega("corrida");
        var jogador = Jogador();
        jogador.IsBot = true;
        // Waits for lap 2 so the lap counter, lap times and HUD all have values to compare.
        Assert.True(Jogo.Ate(() => jogador.GetVoltas() == 2, 60));
        Jogo.Quadros(1);
        // The HUD speed is the rigidbody speed × 300 / 80, truncated and shown in three digits:
        // magnitude 20 gives 75, shown as "075". The speedometer material is "vel" plus speed × 20
        // / 300 in two digits: 75 × 20 / 300 = 5, so "vel05".
        var velocidade = (int)(jogador.GetComponent<Rigidbody>().velocity.magnitude * 300 / 80);
        Assert.Equal(velocidade.ToString("000"), Jogo.Texto("vel"));
        Assert.Equal("vel" + (velocidade * 20 / 300).ToString("00"), Jogo.Pega<MeshRenderer>("velocimetro").material.name);
        Assert.Equal("2/2", Jogo.Texto("voltas"));
        // The time field must read under ten seconds, in minutes:seconds,milliseconds form.
        Assert.Matches(@"^00:0\d,\d\d\d$", Jogo.Texto("tempo"));
        Assert.Equal(jogador.posicao + "/6", Jogo.Texto("posicao"));
        var contaVoltas = jogador.GetComponent<ContaVoltas>();
        // After two crossings tempos holds the crossing times and temposStr exactly one entry, the
        // formatted difference of the first two, which must also appear among the drawn GUI text.
        Assert.Equal(Util.FormatTimeSpan(contaVoltas.tempos[1] - contaVoltas.tempos[0]), Assert.Single(contaVoltas.temposStr));
        Assert.Contains(contaVoltas.temposStr[0], GUI.drawn);
        Assert.Contains("F1Game " + _versao.versao, GUI.drawn);
        Assert.Contains(GUI.drawn, t => t.StartsWith("RPM: "));
    }

    [Fact]
    public void SomDoMotorDerrapagemNaGramaERodasSeguemOsColliders()
    {
        Jogo.Carrega("corrida");
        EsperaLargada();
        var jogador = Jogador();
        Program.Segura("UpArrow", true);
        Jogo.Quadros(40);
        var corpo = jogador.GetComponent<Rigidbody>();
        // Engine pitch follows speed / 60 and may lag it by at most 0.01.
        Assert.InRange(jogador.GetComponent<AudioSource>().pitch, corpo.velocity.magnitude / 60 - 0.01f, corpo.velocity.magnitude / 60);
        Assert.False(jogador.derrapaSom.isPlaying);
        // The skid sound is silent on the track and must start within two frames of moving the car
        // onto the grass.
        jogador.transform.localPosition = new Vector3(-300, 0, 300); // off the track: grass
        Jogo.Quadros(2);
        Assert.True(jogador.derrapaSom.isPlaying);
        Program.Segura("UpArrow", false);
        var rodas = jogador.GetComponent<WheelCar>();
        // Positions are compared as Vector3 strings, so they only need to match to the precision
        // of that text.
        Assert.Equal(rodas.frontWheel1.transform.position.ToString(), rodas.wheelFL.position.ToString());
    }

    [Fact]
    public void MTrocaOMapaECameraLivreAndaComAsSetas()
    {
        Jogo.Carrega("corrida");
        var mapas = GameObject.Find("mapa2").GetComponent<ChangeMap>().mapas;
        // Each M press activates the next entry of mapas and hides the rest: starting at 0,
        // presses show 1, then 2, then 0 again.
        foreach (int mostrado in new[] { 1, 2, 0 })
        {
            Program.Tecla("M");
            Assert.Equal(new[] { mostrado == 0, mostrado == 1, mostrado == 2 }, mapas.Select(m => m.activeSelf));
        }

        var camera = GameObject.Find("CameraLivre").transform;
        float z = camera.position.z;
        Program.Tecla("W");
        // One W tap moves the free camera about 0.2 along +z, and one right-arrow tap turns it to
        // a yaw of about 1 degree.
        Assert.InRange(camera.position.z - z, 0.19f, 0.21f);
        Program.Tecla("RightArrow");
        Assert.InRange(camera.rotation.eulerAngles.y, 0.99f, 1.01f);

        // TransformPosition.position mirrors the car's position; with setPosition set, a new value
        // moves the car on the next frame.
        var pose = Jogador().GetComponent<TransformPosition>();
        Assert.Equal(Jogador().transform.position.ToString(), pose.position.ToString());
        pose.setPosition = true;
        pose.position = new Vector3(1, 2, 3);
        Jogo.Quadros(1);
        // "(1.0, 2.0, 3.0)" is the one-decimal text form of Vector3.
        Assert.Equal("(1.0, 2.0, 3.0)", Jogador().transform.position.ToString());
    }

    [Fact]
    public void VoltaContaSoAoCruzarALinhaParaFrente()
    {
        Jogo.Carrega("corrida"); // "sorte": the line is at x 135 across z -90, the start faces -x
        var carro = Jogador().GetComponent<ContaVoltas>();
        // Puts the car at the given x beside the line and runs one lap check directly, so each
        // call is exactly one sample.
        System.Action<float> vaiPara = x =>
        {
            carro.transform.localPosition = new Vector3(x, 0, -95);
            carro.CalculaProximaVolta();
        };
        vaiPara(125); // first seen past the line: nothing to count
        vaiPara(124);
        Assert.Equal(0, carro.voltas);
        // Going from 124 to 140 crosses the line backward, so nothing is counted.
        vaiPara(140);
        Assert.Equal(0, carro.voltas); // backwards
        // From 140 to 134 the line is crossed forward: one lap and one recorded time.
        vaiPara(134);
        Assert.Equal(1, carro.voltas);
        Assert.Single(carro.tempos);
        vaiPara(136);
        Assert.Equal(1, carro.voltas); // backwards again: not uncounted

        // A car starting exactly on the line, at x 135, counts a lap when its next sample is past
        // it at 134.
        var primeiro = Jogo.Pega<ContaVoltas>("carroBot1"); // slot 1 stands on the line
        Assert.Equal(135, primeiro.transform.localPosition.x);
        primeiro.CalculaProximaVolta();
        primeiro.transform.localPosition = new Vector3(134, 0, -95);
        primeiro.CalculaProximaVolta();
        Assert.Equal(1, primeiro.voltas);
    }

    [Fact]
    public void PosicoesPorVoltasPontoEPosicaoDoServidor()
    {
        Jogo.Carrega("corrida");
        System.Func<string, MoveCar> carro = nome => Jogo.Pega<MoveCar>(nome);
        // Bot2 with 2 laps ranks first; Bot4 and Bot1 both have 1 lap, and Bot4 is ahead on
        // Carrinho_PontoProx 10 against 5; the cars still at 0 laps take places 4 to 6.
        carro("carroBot2").GetComponent<ContaVoltas>().voltas = 2;
        carro("carroBot4").GetComponent<ContaVoltas>().voltas = 1;
        carro("carroBot4").Carrinho_PontoProx = 10;
        carro("carroBot1").GetComponent<ContaVoltas>().voltas = 1;
        carro("carroBot1").Carrinho_PontoProx = 5;
        Principal.CalculaPosicoes();
        Assert.Equal(new[] { 3, 1, 4, 2, 5, 6 }, new[] { "carroBot1", "carroBot2", "carroBot3", "carroBot4", "carroBot5", "carroPrincipal" }.Select(n => carro(n).posicao));

        // A posicaoServer of 1 puts the player first and shifts the others back, so Bot1 drops
        // from 3 to 4.
        carro("carroPrincipal").posicaoServer = 1;
        Principal.CalculaPosicoes();
        Assert.Equal(1, carro("carroPrincipal").posicao);
        Assert.Equal(2, carro("carroBot2").posicao);
        Assert.Equal(4, carro("carroBot1").posicao);
    }

    [Fact]
    public void PontoNuncaDiminui()
    {
        Jogo.Carrega("corrida");
        var carro = Jogo.Pega<MoveCar>("carroBot3");
        // pontos is the number of points on the track path, uboundCaminhoPista + 1.
        int pontos = Pista.uboundCaminhoPista + 1;
        carro.Carrinho_PontoProx = 0;
        // Traced: 0 laps at point 0 gives pontos; 1 lap at point 10 gives 10 + pontos; falling
        // back to point 5 keeps 10 + pontos, so the value never goes down.
        Assert.Equal(pontos, carro.GetPonto()); // before lap 1, point 0 is past the last point
        carro.GetComponent<ContaVoltas>().voltas = 1;
        carro.Carrinho_PontoProx = 10;
        Assert.Equal(10 + pontos, carro.GetPonto());
        carro.Carrinho_PontoProx = 5;
        Assert.Equal(10 + pontos, carro.GetPonto());
    }
}
