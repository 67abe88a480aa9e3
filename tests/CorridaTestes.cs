using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CorridaTestes
{
    [Fact]
    public void CorridaContaAsVoltasAteAMensagemFinal()
    {
        Jogo.Carrega("corrida");
        Assert.Equal("3", Jogo.Pega<Text>("contagem").text);
        var jogador = Jogo.Pega<MoveCar>("carroPrincipal");
        jogador.IsBot = true; // the robot drives the player's car
        Assert.True(Jogo.Ate(() => jogador.GetVoltas() > Principal.voltas, 60));
        Jogo.Quadros(1);
        var mensagem = Jogo.Pega<Text>("mensagem").text;
        Assert.Contains(jogador.posicao == 1 ? "Parabéns!" : "Fim de Jogo.", mensagem);
        Assert.Contains(jogador.posicao + "º Lugar", mensagem);
        foreach (var carro in GameObject.FindGameObjectsWithTag("carro"))
            Assert.True(carro.GetComponent<ContaVoltas>().voltas >= 2, carro.name);
    }
}
