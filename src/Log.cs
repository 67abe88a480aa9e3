/*
 * Builds one semicolon-separated line for Debug.Log. It holds Principal.nomePrincipal, the
 * wall-clock time and the time since Principal.inicioCorrida, then twelve fields for each car
 * tagged carro, read from its transform, MoveCar and ContaVoltas.
 */
using System;
using UnityEngine;

/// <summary>
/// Writes the race log lines whose columns Principal.Iniciar names in its header.
/// </summary>
public class Log
{
    public static void LogCarPosition()
    {
        var agora = DateTime.Now;
        var log = string.Format("CarPosition; {0}; {1:HH:mm:ss.fff}; {2}; ", Principal.nomePrincipal, agora, Util.FormatTimeSpan(agora - Principal.inicioCorrida));
        // Inactive cars are left out.
        foreach (var carro in GameObject.FindGameObjectsWithTag("carro"))
        {
            var moveCar = carro.GetComponent<MoveCar>();
            var contaVoltas = carro.GetComponent<ContaVoltas>();
            log += string.Format("{0}; {1}; {2}; {3}; {4}; {5}; {6}; {7}; {8}; {9}; {10}; {11}; ",
                carro.name, carro.transform.position, carro.transform.localPosition, carro.transform.rotation.eulerAngles,
                contaVoltas.voltas, moveCar.pontoProx, moveCar.Carrinho_DistPonto, moveCar.posicao,
                contaVoltas.passouAntes, contaVoltas.passouDepois, contaVoltas.antesAntes, contaVoltas.antesDepois);
        }

        Debug.Log(log);
    }
}
