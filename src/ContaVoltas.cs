using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lap counter of a car. The start line runs across the start piece (Pista.CaminhoPista[0]),
/// square to the start direction Pista.iniDir. A lap counts when the car goes from the cell just
/// before the line to the cell just after it; crossing backwards neither counts nor uncounts.
/// </summary>
public class ContaVoltas : MonoBehaviour
{
    public int voltas;
    public DateTime inicioVolta;
    /// <summary>
    /// tempos[0] is the first crossing of the line, tempos[n] the end of lap n.
    /// </summary>
    public List<DateTime> tempos = new List<DateTime>();
    public string[] temposStr = new string[0];

    public bool passouAntes;
    public bool passouDepois;
    public bool antesAntes;
    public bool antesDepois;

    public void Reset()
    {
        voltas = 0;
        tempos = new List<DateTime>();
        temposStr = new string[0];
        passouAntes = passouDepois = antesAntes = antesDepois = false;
    }

    public void CalculaProximaVolta()
    {
        // No track loaded yet: a network car can join before the first track is shown.
        if (Pista.CaminhoPista[0] == null) return;

        float dir = Pista.iniDir * Mathf.Deg2Rad;
        float dx = transform.localPosition.x - Pista.CaminhoPista[0].left;
        float dz = transform.localPosition.z - Pista.CaminhoPista[0].Top;
        // Distance past the line along the start direction, and to the side of the start piece.
        float frente = dx * (float)Math.Sin(dir) + dz * (float)Math.Cos(dir);
        float lado = dx * (float)Math.Cos(dir) - dz * (float)Math.Sin(dir);
        bool naPeca = Math.Abs(lado) <= 22.5f;

        antesAntes = antesDepois;
        passouAntes = passouDepois;
        // One 45-unit cell on each side of the line.
        antesDepois = naPeca && frente > -45 && frente <= 0;
        passouDepois = naPeca && frente > 0 && frente < 45;

        if (antesAntes && passouDepois)
        {
            voltas++;
            inicioVolta = DateTime.Now;
            tempos.Add(inicioVolta);
            temposStr = tempos.Skip(1).Select((fim, i) => Util.FormatTimeSpan(fim - tempos[i])).ToArray();
        }
    }
}
