/*
 * Checks the options scene and how its choices carry into the race. The four marker renderers show
 * which tilt axis is chosen and whether it is inverted; choices made by clicking are stored in
 * PlayerPrefs, survive a reload of the scene, and set how the race steers from Input.acceleration.
 * The test clears the preferences before its last assert. A second test checks that the about
 * scene and the race HUD show the same version string.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OpcoesTestes
{
    /// <summary>
    /// Reports which markers are showing, in the order x axis, y axis, z axis, inverter.
    /// </summary>
    static bool[] Marcados()
    {
        return new[] { "opcao_eixo_x", "opcao_eixo_y", "opcao_eixo_z", "opcao_inverter" }.Select(n => Jogo.Pega<Renderer>(n).enabled).ToArray();
    }

    [Fact]
    public void EixoEscolhidoFicaGravadoEACorridaViraPorEle()
    {
        // Empty axis and inversion 0 select the x axis, not inverted.
        PlayerPrefs.SetString("rotacao_eixo", string.Empty);
        PlayerPrefs.SetInt("rotacao_inverter", 0);
        Jogo.Carrega("opcoes");
        Assert.Equal(new[] { true, false, false, false }, Marcados());
        Program.Clica(GameObject.Find("opcao_eixo_y"));
        Program.Clica(GameObject.Find("opcao_inverter"));
        Assert.Equal(new[] { false, true, false, true }, Marcados());
        // With a y tilt of 0.5 the y square sits at about 0.45 and the x square at about 0.9.
        Input.acceleration = new Vector3(0, 0.5f, 0);
        Jogo.Quadros(1);
        Assert.InRange(GameObject.Find("opcao_quadrado_y").transform.position.x, 0.44f, 0.46f);
        Assert.InRange(GameObject.Find("opcao_quadrado_x").transform.position.x, 0.89f, 0.91f);
        // Return leaves the options for the menu.
        Program.Tecla("Return");
        Assert.Equal("menu", EngineLoop.scene);

        Jogo.Carrega("opcoes");
        Assert.Equal(new[] { false, true, false, true }, Marcados());

        Jogo.Carrega("corrida");
        Assert.True(Jogo.Ate(() => Principal.Valendo, 5));
        Input.acceleration = new Vector3(0, 0.5f, 0); // y, inverted: steers left
        Program.Segura("UpArrow", true);
        Jogo.Quadros(50);
        // The preferences are reset before the assert so later tests start from the default axis.
        PlayerPrefs.SetString("rotacao_eixo", string.Empty);
        PlayerPrefs.SetInt("rotacao_inverter", 0);
        Assert.InRange(Jogo.Pega<MoveCar>("carroPrincipal").transform.rotation.eulerAngles.y, 180, 269);
    }

    [Fact]
    public void SobreMostraAMesmaVersaoDaCorrida()
    {
        Jogo.Carrega("sobre");
        Assert.Equal(_versao.versao, Jogo.Texto("versao"));
        Jogo.Carrega("corrida");
        Assert.Contains("F1Game " + _versao.versao, GUI.drawn);
    }
}
