/*
 * Drives a scene from the console: it registers the scenes, loads the one named by the first
 * argument, runs one frame, then reads commands until standard input ends. Key, mouse, tilt and
 * GUI state set by a command persists across frames until another command changes it. The key,
 * click and type commands run frames themselves, while hold, release and tilt only change state
 * for the frames that follow. The show command prints either the whole scene or one object, read
 * back from their components.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// dotnet run --project Host -- SCENE [args], then one command a line on standard input:
/// frames N, key K, hold K, release K, tilt X Y Z, click NAME, type NAME TEXT, connect, show,
/// show NAME.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Cenas.Registra();
        // With no argument, or an unregistered scene name, the program prints the known names and
        // exits with code 1.
        if (args.Length == 0 || !EngineLoop.scenes.Contains(args[0]))
        {
            Console.WriteLine("usage: dotnet run --project Host -- " + string.Join("|", EngineLoop.scenes) + " [args]");
            Environment.Exit(1);
        }
        EngineLoop.Load(args[0]);
        Quadros(1);
        string linha;
        while ((linha = Console.ReadLine()) != null)
        {
            // Only the first space splits the line, so "type chat_texto hello world" gives the
            // command "type" and the argument "chat_texto hello world".
            string[] p = linha.Trim().Split(' ', 2);
            string arg = p.Length > 1 ? p[1] : null;
            switch (p[0])
            {
                case "frames": Quadros(int.Parse(arg)); break;
                case "key": Tecla(arg); break;
                case "hold": Segura(arg, true); break;
                case "release": Segura(arg, false); break;
                case "tilt":
                    // The tilt command needs three space-separated numbers: "tilt 0 -1 0.5" gives
                    // (0, -1, 0.5). Fewer than three numbers throws.
                    float[] t = arg.Split(' ').Select(float.Parse).ToArray();
                    Input.acceleration = new Vector3(t[0], t[1], t[2]);
                    break;
                case "click": Clica(GameObject.Find(arg)); break;
                case "type":
                    string[] campo = arg.Split(' ', 2);
                    Digita(campo[0], campo.Length > 1 ? campo[1] : string.Empty);
                    break;
                case "connect":
                    new NetworkClient().Connect(NetworkManager.singleton.networkAddress, NetworkManager.singleton.networkPort);
                    break;
                case "show":
                    if (arg == null) Tela(); else Objeto(GameObject.Find(arg));
                    break;
                case "": break;
                default: Console.WriteLine("? " + linha); break;
            }
        }
    }

    /// <summary>N frames paced to 50 a second, since the game's clocks are the real time.</summary>
    static void Quadros(int n)
    {
        var relogio = Stopwatch.StartNew();
        for (int i = 1; i <= n; i++)
        {
            Cenas.Quadro();
            // Frame i is due at i × 20 ms from the start. If three frames have taken 45 ms, the
            // wait is 60 - 45 = 15 ms. A late frame gets no sleep, and the frames after it catch
            // up, because the target counts from the start rather than from the last frame.
            int espera = i * 20 - (int)relogio.ElapsedMilliseconds;
            if (espera > 0) Thread.Sleep(espera);
        }
    }

    /// <summary>Presses and releases a key: held for a frame, released for a frame.</summary>
    public static void Tecla(string tecla)
    {
        Segura(tecla, true);
        Quadros(1);
        Segura(tecla, false);
        Quadros(1);
    }

    public static void Segura(string tecla, bool segura)
    {
        KeyCode key;
        // Names that parse as a KeyCode, including plain numbers such as "32", go to Input.held.
        // Any other name is held as a string in GUI.held. The parse is case-sensitive.
        bool ehTecla = Enum.TryParse(tecla, out key);
        if (ehTecla && segura) Input.held.Add(key);
        else if (ehTecla) Input.held.Remove(key);
        else if (segura) GUI.held.Add(tecla);
        else GUI.held.Remove(tecla);
    }

    /// <summary>The mouse goes down on the object for a frame, then its button or OnMouseUp runs.</summary>
    public static void Clica(GameObject objeto)
    {
        if (objeto == null) { Objeto(null); return; }
        Input.mousePosition = objeto.transform.position;
        Input.mouseButtonDown = true;
        Quadros(1);
        Input.mouseButtonDown = false;
        var botao = objeto.GetComponent<Button>();
        // A Button gets only its onClick. Any other object has OnMouseUp sent to every script on
        // it.
        if (botao != null) botao.onClick();
        else objeto.SendMessage("OnMouseUp");
        Quadros(1);
    }

    /// <summary>Types the text into the named field and ends the edit.</summary>
    public static void Digita(string nome, string texto)
    {
        var field = GameObject.Find(nome)?.GetComponent<InputField>();
        if (field == null) { Objeto(null); return; }
        // The text is stored before onEndEdit runs because the chat's handler reads the field
        // rather than its argument.
        field.text = texto;
        field.onEndEdit(texto);
        Quadros(1);
    }

    static string Texto(GameObject g)
    {
        // The first text found wins, in this order: Text, TextMesh, InputField. Newlines become "
        // / " so each entry stays on one line.
        var texto = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text ?? g.GetComponent<InputField>()?.text;
        return texto?.Replace("\n", " / ");
    }

    static void Tela()
    {
        Console.WriteLine("scene " + EngineLoop.scene);
        if (GameObject.Find("pista") != null) Console.WriteLine("  track " + Principal.nomesPistas[Principal.nPista] + ", laps " + Principal.voltas);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            var g = t.gameObject;
            var renderer = g.GetComponent<Renderer>();
            var camera = g.GetComponent<Camera>();
            if (Texto(g) != null) Console.WriteLine("  " + g.name + ": " + Texto(g));
            if (renderer != null && renderer.enabled && renderer.material != null) Console.WriteLine("  " + g.name + " [" + renderer.material.name + "]");
            if (camera != null && camera.enabled) Console.WriteLine("  camera " + g.name);
            if (g.tag == "carro")
            {
                var corpo = g.GetComponent<Rigidbody>();
                // Speed is the velocity magnitude scaled by 300/80 and truncated: 8 units per
                // second prints 30.
                Console.WriteLine(string.Format("  car {0} at {1} laps {2} position {3} speed {4} pitch {5:F2}{6}", g.name, t.position,
                    g.GetComponent<ContaVoltas>().voltas, g.GetComponent<MoveCar>().posicao, (int)(corpo.velocity.magnitude * 300 / 80),
                    g.GetComponent<AudioSource>().pitch, g.GetComponent<MoveCar>().derrapaSom.isPlaying ? " skid" : ""));
            }
        }
        Console.WriteLine("  gui: " + string.Join(" | ", GUI.drawn));
    }

    static void Objeto(GameObject g)
    {
        if (g == null)
        {
            Console.WriteLine("not found (or not active)");
            return;
        }
        var renderer = g.GetComponent<Renderer>();
        Console.WriteLine(string.Format("{0}: active {1} position {2} rotation {3} material {4} text {5}", g.name, g.activeSelf,
            g.transform.position, g.transform.rotation.eulerAngles,
            renderer == null ? "-" : renderer.material?.name + (renderer.enabled ? "" : " (hidden)"), Texto(g) ?? "-"));
    }
}
