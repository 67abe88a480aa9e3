using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scenes that Host/ builds and runs their frames unpaced; the game's clocks are the
/// real time, so a wait for a countdown runs frames until the time has passed.
/// </summary>
static class Jogo
{
    static Jogo()
    {
        string preferencias = Path.Combine(Path.GetTempPath(), "jogo-testes-playerprefs.txt");
        File.Delete(preferencias);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", preferencias);
        Console.SetError(TextWriter.Null);
        Cenas.Registra();
    }

    public static void Carrega(string cena)
    {
        Principal.nPista = 0;
        Principal.voltas = 2;
        NetworkEventos.isServer = NetworkEventos.isClient = false;
        NetworkEventos.serverLocation = "localhost";
        Input.held.Clear();
        GUI.held.Clear();
        Input.acceleration = new Vector3();
        EngineLoop.Load(cena);
        Cenas.Quadro();
    }

    public static void Quadros(int n)
    {
        for (int i = 0; i < n; i++) Cenas.Quadro();
    }

    /// <summary>Runs frames until the condition holds; false when the seconds run out first.</summary>
    public static bool Ate(Func<bool> condicao, double segundos)
    {
        var relogio = Stopwatch.StartNew();
        while (!condicao())
        {
            if (relogio.Elapsed.TotalSeconds > segundos) return false;
            Cenas.Quadro();
        }
        return true;
    }

    public static T Pega<T>(string nome) where T : Component
    {
        return GameObject.Find(nome).GetComponent<T>();
    }

    public static string Texto(string nome)
    {
        return GameObject.Find(nome).GetComponent<TextMesh>().text;
    }
}
