/*
 * Loads every track named by Pista.GetNomesPistas into the race scene and checks its layout. A
 * valid track has as many path points as non-space cells in its file, and its ten grid slots sit
 * on start tiles, none ahead of the first path point along the start direction. A track that never
 * closes must set Pista.PistaInvalida.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PistaTestes
{
    [Fact]
    public void TodaPistaFechaComOGridAtrasDaLargada()
    {
        Jogo.Carrega("corrida");
        var pista = GameObject.Find("pista");
        foreach (string nome in Pista.GetNomesPistas())
        {
            Pista.CarregaPista(pista, nome);
            Assert.False(Pista.PistaInvalida, nome);
            // The first two lines of a track file are skipped; every remaining non-space cell must
            // belong to the path.
            var celulas = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "pista", nome + ".txt")).Skip(2).Sum(l => l.Count(c => c != ' '));
            Assert.Equal(celulas, Pista.uboundCaminhoPista + 1);
            float dir = Pista.iniDir * Mathf.Deg2Rad;
            for (int i = 1; i <= 10; i++)
            {
                var p = Pista.Posicao[i];
                // The tile under each slot is found by dividing x and -z by the 45-unit cell size
                // and must be one of the start characters.
                Assert.Contains((char)Pista.PQuads[(int)Math.Round(p.x / 45), (int)Math.Round(-p.z / 45)], ")('$%&");
                // Projects the slot's offset from path point 0 onto the start direction; a
                // positive value would mean the slot is past the start.
                float frente = (p.x - Pista.CaminhoPista[0].left) * (float)Math.Sin(dir) + (p.z - Pista.CaminhoPista[0].Top) * (float)Math.Cos(dir);
                Assert.True(frente <= 0.01f, nome + " slot " + i);
            }
        }
    }

    [Fact]
    public void PistaAbertaEhInvalida()
    {
        Jogo.Carrega("corrida");
        string arquivo = Path.Combine(AppContext.BaseDirectory, "Resources", "pista", "aberta.txt");
        // The row of 39 ')' ends in '%' and is never closed into a loop; the file is deleted
        // before the assert.
        File.WriteAllText(arquivo, "aberta\n\n" + new string(')', 39) + "%\n");
        Pista.CarregaPista(GameObject.Find("pista"), "aberta");
        File.Delete(arquivo);
        Assert.True(Pista.PistaInvalida);
    }
}
