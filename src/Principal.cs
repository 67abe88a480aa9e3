/*
 * Sets up and ranks one race, keeping race-wide state in static fields. Start registers the
 * instance and reads the track names, then calls Iniciar outside networked games. Iniciar restores
 * the player's color, schedules the countdown, loads the track and places five bots and the player
 * car. Each physics step updates every active car's lap progress. CalculaPosicoes ranks cars by
 * laps, checkpoint and distance, letting server-given positions override.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Principal : MonoBehaviour
{
    public static string secretKey = "YOUR_SECRET_KEY";
    public Material carro;
    public static GameObject objPista;
    public GameObject objRefPista;
    /// <summary>
    /// Opaque black marks a color not yet chosen; Iniciar loads the saved color only while this
    /// value is still here.
    /// </summary>
    public static Color corPrincipal = new Color(0, 0, 0, 1);
    public static string[] nomesPistas;
    public static string nomePrincipal = string.Empty;
    public static int nPista = 0;
    public static DateTime inicioCorrida;
    public static DateTime tempoContagem1;
    public static DateTime tempoContagem2;
    public static DateTime tempoContagem3;
    public static int voltas = 2;
    public static bool Valendo = false;
    public static bool CorridaTerminou = false;
    public static List<Pontuacao> listPontuacao = new List<Pontuacao>();
    /// <summary>
    /// Eleven entries: entry 1 holds 9, dropping through 6, 4, 3 and 2 to 1 at entry 6, and every
    /// other entry is 0.
    /// </summary>
    public static int[] pontosPorPosicao = new int[] { 0, 9, 6, 4, 3, 2, 1, 0, 0, 0, 0 };
    public static int QtdCarros = 0;
    public bool networkGame;
    public GameObject textContagem;
    public GameObject textMensagem;
    public GameObject panelMensagem;

    public enum Dificuldade
    {
        FACIL = 6,
        MEDIO = 8,
        DIFICIL = 10
    }

    private static Principal instance;

    /// <summary>
    /// Resolves the shared instance lazily: the first call while the static is empty searches the
    /// scene, and later calls return the cached one.
    /// </summary>
    public static Principal GetInstance()
    {
        if (instance == null)
        {
            PegaInstancia();
        }

        return instance;
    }

    private static void PegaInstancia()
    {
        instance = FindObjectOfType<Principal>();

        if (instance != null)
        {
            Debug.Log("Principal >>> achou!");
        }
        else
        {
            Debug.LogWarning("Principal >>> criando novo!!");
            // Made at run time it has none of the inspector references (material, track), so it
            // stays disabled and starts no race.
            instance = new GameObject("Principal").AddComponent<Principal>();
            instance.enabled = false;
        }
    }

    private void Start()
    {
        instance = this;
        nomesPistas = Pista.GetNomesPistas();
        // In a networked game Iniciar is not called here and is left to another caller.
        if (!networkGame)
        {
            Iniciar();
        }
    }

    public void Iniciar()
    {
        objPista = objRefPista;
        DynamicGI.UpdateEnvironment();
        // A saved color is read only while the in-memory one is still the black marker, so a color
        // set earlier in the session survives a restart.
        if (corPrincipal == new Color(0, 0, 0, 1))
        {
            LePreferenciaCor();
        }

        carro.SetColor("_Color", corPrincipal);
        GravaPreferenciaCor();
        Valendo = false;
        CorridaTerminou = false;
        listPontuacao.Clear();
        QtdCarros = 0;
        var now = DateTime.Now;
        // Countdown ticks fall one, two and three seconds from now, and the race start coincides
        // with the third tick.
        tempoContagem1 = now.AddSeconds(1);
        tempoContagem2 = now.AddSeconds(2);
        tempoContagem3 = now.AddSeconds(3);
        inicioCorrida = now.AddSeconds(3);
        PlayerPrefs.SetString("nome_principal", nomePrincipal);
        if (!networkGame)
        {
            // Adiciona numbers cars in call order, so the five bots take grid slots 1 to 5 and the
            // player car takes slot 6.
            Pista.CarregaPista(objPista, nomesPistas[nPista]);
            Adiciona("carroBot1");
            Adiciona("carroBot2");
            Adiciona("carroBot3");
            Adiciona("carroBot4");
            Adiciona("carroBot5");
            Adiciona("carroPrincipal");
        }

        var log = "tipo; principal; hora; timer; ";
        for (int i = 1; i <= 5; i++)
        {
            log += "nome; position; location; rotation; voltas; pontoprox; distponto; pos; passouantes; passoudepois; antesantes; antesdep; ";
        }

        Debug.Log(log);
        Debug.Log(string.Format("InicioCorrida >>> ; ({0}); [{1:yyyy-MM-dd HH:mm:ss}] ; pista={2} {3} {4}", nomePrincipal, DateTime.Now, nomesPistas[nPista], objPista.transform.position, objPista.transform.rotation.eulerAngles));
    }

    private void LePreferenciaCor()
    {
        try
        {
            // A missing or unparsable value makes float.Parse throw; the empty catch then keeps
            // the current color, and any channels parsed so far are discarded.
            float r = float.Parse(PlayerPrefs.GetString("cor_carro_principal_R"));
            float g = float.Parse(PlayerPrefs.GetString("cor_carro_principal_G"));
            float b = float.Parse(PlayerPrefs.GetString("cor_carro_principal_B"));
            Color cor = new Color(r, g, b);
            corPrincipal = cor;
            carro.SetColor("_Color", cor);
        }
        catch (Exception)
        {
        }
    }

    private void GravaPreferenciaCor()
    {
        Color cor = carro.GetColor("_Color");
        PlayerPrefs.SetString("cor_carro_principal_R", cor.r.ToString());
        PlayerPrefs.SetString("cor_carro_principal_G", cor.g.ToString());
        PlayerPrefs.SetString("cor_carro_principal_B", cor.b.ToString());
    }    

    private void Adiciona(string nomeCarro)
    {
        // Incremented before use, so the first car added is 1 and indexes Pista.Posicao[1];
        // Iniciar resets the counter to 0 first.
        QtdCarros++;
        var carro = objPista.transform.Find(nomeCarro);
        carro.gameObject.SetActive(true);
        carro.transform.localPosition = Pista.Posicao[QtdCarros];
        carro.transform.localRotation = Quaternion.AngleAxis(Pista.iniDir, Vector3.up);
        var moveCar = carro.transform.GetComponent<MoveCar>();
        moveCar.posicao = QtdCarros;
    }

    /// <summary>
    /// Bubble-sorts the array in place by ascending MoveCar.posicao, repeating passes until one
    /// makes no swap. Posicao 0 is treated as 99, so unplaced cars sink to the end. Example:
    /// positions 0, 2, 1 become 1, 2, 0.
    /// </summary>
    internal static void OrdenaCarros(ref GameObject[] carros)
    {
        bool trocou;
        do
        {
            trocou = false;
            for (int i = 0; i < carros.Length -1; i++)
            {
                var c1 = carros[i];
                var p1 = c1.transform.GetComponent<MoveCar>().posicao;
                var j = i + 1;
                var c2 = carros[j];
                var p2 = c2.transform.GetComponent<MoveCar>().posicao;

                if (p1 == 0) p1 = 99;
                if (p2 == 0) p2 = 99;

                if (p2 < p1)
                {
                    //troca
                    GameObject t = carros[j];
                    carros[j] = carros[i];
                    carros[i] = t;
                    trocou = true;
                }
            }
        } while (trocou);
    }

    public static void CalculaProximasVoltas() {
        // Every car tagged "carro" must carry a ContaVoltas component; inactive ones are skipped.
        var carros = GameObject.FindGameObjectsWithTag("carro");
        foreach (var carroObj in carros) {
            if (carroObj.activeSelf) {
                var carro = carroObj.transform.GetComponent<ContaVoltas>();
                carro.CalculaProximaVolta();
            }
        }
    }

    public static void CalculaPosicoes() {

        GameObject c1;
        MoveCar m1;
        GameObject c2;
        MoveCar m2;

        int v1;
        int v2;
        int p1 = 0;
        int p2 = 0;
        float d1 = 0;
        float d2 = 0;

        GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
        if (CorridaTerminou) return;

        // separa quantos carros ativos na pista

        QtdCarros = 0;
        // Numbers the active cars 1, 2, 3 in search order and zeroes inactive ones; the passes at
        // the end overwrite these values.
        foreach (var carro in carros) {
            c1 = carro;
            m1 = c1.transform.GetComponent<MoveCar>();
            if (c1.activeSelf) {
                QtdCarros++;
                m1.posicao = QtdCarros;
            }
            else {
                m1.posicao = 0;
            }
        }

        // calcula a ordem das posições da corrida em tempo real

        bool trocou;
        // Bubble sort with the leader first: more laps wins, then a higher checkpoint index, then
        // a larger Carrinho_DistPonto. Example: on the same lap, the car at checkpoint 7 moves
        // ahead of the one at 5. Ties never swap, so the loop ends.
        do {
            trocou = false;
            for (int i = 0; i < carros.Length - 1; i++) {
                c1 = carros[i];
                m1 = c1.transform.GetComponent<MoveCar>();
                v1 = m1.GetVoltas();
                p1 = m1.GetPonto();
                d1 = m1.Carrinho_DistPonto;

                var j = i + 1;
                c2 = carros[j];
                m2 = c2.transform.GetComponent<MoveCar>();
                v2 = m2.GetVoltas();
                p2 = m2.GetPonto();
                d2 = m2.Carrinho_DistPonto;

                if ((v2 == v1 && p2 == p1 && d2 > d1) || (v2 == v1 && p2 > p1) || v2 > v1) {
                    //troca
                    GameObject t = carros[j];
                    carros[j] = carros[i];
                    carros[i] = t;
                    trocou = true;
                }
            }
        } while (trocou);

        
        //repassa para os carros
        var i2 = 0;
        // Cars with a nonzero posicaoServer keep that value, and i2 counts how many did.
        for (var i = 0; i < carros.Length; i++) {
            c1 = carros[i];
            m1 = c1.transform.GetComponent<MoveCar>();
            if (m1.posicaoServer != 0) {
                i2++;
                m1.posicao = m1.posicaoServer;
            }
        }
        
        // Remaining cars take the next numbers in sorted order; with one server-placed car, three
        // others become 2, 3 and 4. This pass does not check activeSelf, so inactive cars are
        // numbered too.
        for (var i = 0; i < carros.Length; i++) {
            c1 = carros[i];
            m1 = c1.transform.GetComponent<MoveCar>();
            if (m1.posicaoServer == 0) {
                i2++;
                m1.posicao = i2;
            }
        }
        

        Log.LogCarPosition();

    }

    public void MostraMensagem(string mensagem) {
        textMensagem.GetComponent<Text>().text = mensagem;
        panelMensagem.SetActive(true);
    }

    internal void OcultaMensagem() {
        panelMensagem.SetActive(false);
    }

    internal void MostraContagem(int contagem) {
        textContagem.GetComponent<Text>().text = string.Empty + contagem;
        textContagem.SetActive(true);
    }

    internal void OcultaContagem() {
        textContagem.SetActive(false);
    }

    void FixedUpdate() {
        CalculaProximasVoltas();
    }
}
