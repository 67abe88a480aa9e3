/*
 * Holds the state that MoveCar.Conducao uses: player and bot flags, waypoint progress counters,
 * pending inputs and button flags, and the limits that turn the 0 to 1 inputs into wheel torques
 * and steer angles.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class MoveCar : MonoBehaviour
{
    public bool isPrincipal;
    private bool isPrimeiroLugar;
    [SerializeField]
    private bool isBot = true;

    string versionF1Game = "F1Game ";

    public int posicao;
    public int Carrinho_pcNextStep;
    public int Carrinho_PontoProx;
    public int pontoProx;
    /// <summary>
    /// GetPonto treats -1 as "not set yet".
    /// </summary>
    public int pontoAnt = -1;
    public int pontoAtual;
    public int Carrinho_DistPonto;
    public int posicaoServer;
    
    private float Carrinho_keyAce = 0.0f;
    private float Carrinho_keyDir = 0.0f;
    private bool Carrinho_HandBrake = false;
    private bool force = true;
    private bool mostraBotoesAcelerarBrecar = true;
    private bool mostraBotoesVirar = false;
    private bool aceleraAutomatico = false;
    private bool virarInclinacao = true;

    private int ang;

    private bool restoreCar = false;
    private bool botaoAcelerar = false;
    private bool botaoVoltar = false;
    private bool botaoVirarEsquerda = false;
    private bool botaoVirarDireita = false;

    string rotacao_eixo;
    bool rotacao_inverter;

    bool jaEnviouComandoTermino;

    public WheelCar scrWeel;
    public AudioSource derrapaSom;

    float steer;    // player's direction  (+ right, - left)
    int forward;        // check for forward / back
    int back;
    float motor;    // player's engine power (0-1)
    float brake;    // player's brake power (0-1)
    bool reverse;   // player's reverse movement
    int speed;      // speed of the car

    /// <summary>
    /// FixedUpdate multiplies these by steer, motor and brake inputs.
    /// </summary>
    public float steer_max = 20f;
    public float motor_max = 100f;
    public float brake_max = 50f;

    public bool IsBot
    {
        get { return isBot; }
        set { isBot = value; }
    }

    /// <summary>
    /// Turns the car into a stopped player car and restarts its waypoint tracking. Start restores
    /// the bot flag for cars that began as bots.
    /// </summary>
    public void Reset()
    {
        IsBot = false;
        StopImediately();
        pontoProx = 0;
        pontoAnt = -1;
        Carrinho_pcNextStep = 0;
    }



}
