/*
 * Drives one car every physics step. FixedUpdate first finds the nearest track waypoint and
 * updates lap progress. It then decides throttle and steering, either from the player's keys,
 * on-screen buttons or tilt, or from a waypoint-following AI. Finally it turns those inputs into
 * wheel torques and steer angles. The values Carrinho_keyAce and Carrinho_keyDir are shared:
 * GetInput, GeraMovComputador and StopImediately write them, and FixedUpdate reads them. OnGUI
 * draws the HUD for the main car, sets the button flags that GetInput reads, and sets
 * Principal.Valendo once the countdown ends, which is what lets FixedUpdate start moving cars.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

public partial class MoveCar : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The version is appended to the "F1Game " prefix, and OnGUI draws the result in the
        // bottom-left corner.
        versionF1Game += _versao.versao;

        // Reset always sets IsBot to false, so the bot branch restores it afterwards. A car that
        // starts as a bot stays a bot, and any other car starts as a player car.
        if( isBot )
        {
            Reset();
            isBot = true;
        } else
        {
            Reset();
        }

        // Only the car whose AudioListener is enabled, normally the one carrying the camera, gets
        // its own engine sound turned down to 0.1.
        if (GetComponent(typeof(AudioListener)) != null)
        {
            // it has a camera.
            AudioListener audio_listener = GetComponent<AudioListener>();
            if (audio_listener.enabled)
            {
                GetComponent<AudioSource>().volume = 0.1f;
            }
        }

        // A value of "B" shows the accelerate and brake buttons, and "A" turns on automatic
        // acceleration. Any other non-empty value turns both off. An empty value keeps the field
        // defaults, which are buttons on and automatic acceleration off.
        string tipoAcelerar = PlayerPrefs.GetString("acelerar");
        if (!string.IsNullOrEmpty(tipoAcelerar))
        {
            mostraBotoesAcelerarBrecar = tipoAcelerar == "B";
            aceleraAutomatico = tipoAcelerar == "A";
        }

        // A value of "B" shows the steering buttons and "I" turns on tilt steering. An empty value
        // keeps the defaults, which are no buttons and tilt steering on.
        string tipoVirar = PlayerPrefs.GetString("virar");
        if (!string.IsNullOrEmpty(tipoVirar))
        {
            mostraBotoesVirar = tipoVirar == "B";
            virarInclinacao = tipoVirar == "I";
        }

        // LePreferenciaEixo uses these two settings. GetInt returns 0 when the key is missing, so
        // tilt is not inverted by default.
        rotacao_eixo = PlayerPrefs.GetString("rotacao_eixo");
        rotacao_inverter = PlayerPrefs.GetInt("rotacao_inverter") > 0;
    }

    private float GetCarrinho_left()
    {
        return transform.localPosition.x;
    }

    private float GetCarrinho_Top()
    {
        return transform.localPosition.z;
    }

    /// <summary>
    /// This is the yaw in degrees, from 0 to 360. GeraMovComputador compares it with the heading
    /// that CalculaAngulo returns.
    /// </summary>
    private float GetCarrinhoDirecao()
    {
        return transform.localRotation.eulerAngles.y;
    }

    private bool GetCarrinho_Visible()
    {
        return true;
    }

    private int GetVelMax()
    {
        return 9999;
    }

    /// <summary>
    /// Physics speed is scaled by 300/80 into display units, so 80 units/s shows as 300. The AI
    /// compares this value against the Velocidade of each waypoint.
    /// </summary>
    private int GetCarrinho_Velocidade()
    {
        return (int)(GetComponent<Rigidbody>().velocity.magnitude * (300.0f / 80.0f));
    }

    public int GetVoltas()
    {
        return GetComponent<ContaVoltas>().voltas;
    }

    public int GetMaxVoltas()
    {
        return Principal.voltas;
    }

    /// <summary>
    /// Returns progress as one counter that never decreases: the next waypoint plus the number of
    /// laps times the waypoint count. For example, with ubound 99 there are 100 points, so point 5
    /// on lap 2 gives 205. If the new value is not larger than pontoAnt, the stored pontoAnt is
    /// returned instead.
    /// </summary>
    public int GetPonto()
    {
        var ret = Carrinho_PontoProx;

        // The -1 set by Reset is replaced here, so on the first call the value must be greater
        // than ubound-1 to be accepted.
        if (pontoAnt == -1)
        {
            pontoAnt = Pista.uboundCaminhoPista - 1;
        }

        // Before the first lap is counted, waypoint 0 is treated as ubound+1. This ranks it after
        // every other point of lap 0.
        if (ret == 0 && GetVoltas() == 0)
        {
            ret = Pista.uboundCaminhoPista + 1;
        }

        pontoProx = ret;
        ret = pontoProx + ((Pista.uboundCaminhoPista + 1) * GetVoltas());

        if (ret > pontoAnt)
        {
            pontoAnt = ret;

            if (pontoProx == Pista.uboundCaminhoPista)
            {
                IncrementaProximaVolta();
            }
            return ret;
        }

        return pontoAnt;
    }

    private void IncrementaProximaVolta()
    {
    }

    /// <summary>
    /// Inputs are applied in priority order, and later assignments win. The keyboard axis comes
    /// first, then automatic acceleration when that axis is idle, then the fire buttons (only when
    /// no on-screen button is held), then the on-screen buttons. Reverse beats accelerate because
    /// it is checked later.
    /// </summary>
    private void GetInput()
    {
        Carrinho_keyAce = Input.GetAxis("Vertical");

        if (aceleraAutomatico && Carrinho_keyAce == 0)
        {
            Carrinho_keyAce = 1.0f;
        }

        if (!botaoAcelerar && !botaoVoltar && !botaoVirarEsquerda && !botaoVirarDireita)
        {
            if (Input.GetButton("Fire1") || Input.GetButton("Fire3")) { Carrinho_keyAce = 1.0f; }
            if (Input.GetButton("Fire2") || Input.GetButton("Jump")) { Carrinho_keyAce = -1.0f; }
        }

        if (botaoAcelerar)
        {
            Carrinho_keyAce = 1.0f;
        }
        if (botaoVoltar)
        {
            Carrinho_keyAce = -1.0f;
        }

        Carrinho_keyDir = Input.GetAxis("Horizontal");

        // Tilt steering ignores readings within ±0.1 and doubles the rest. A tilt of 0.4 steers
        // 0.8, and anything above 0.5 ends up clamped to 1 in FixedUpdate.
        if (virarInclinacao)
        {
            if (LePreferenciaEixo() > 0.1)
            {
                Carrinho_keyDir = 2 * LePreferenciaEixo();
            }
            if (LePreferenciaEixo() < -0.1)
            {
                Carrinho_keyDir = 2 * LePreferenciaEixo();
            }
        }

        if (botaoVirarEsquerda)
        {
            Carrinho_keyDir = -1.0f;
        }
        if (botaoVirarDireita)
        {
            Carrinho_keyDir = 1.0f;
        }

        // While R reports pressed, only the flag is set. On the first call after that, the car is
        // rotated 180° about its forward axis, which flips it once per press.
        if (Util.KeyPressed(KeyCode.R))
        {
            restoreCar = true;
        }
        else if (restoreCar)
        {
            restoreCar = false;
            transform.Rotate(Vector3.forward, -180);
        }

        // The handbrake flag lasts one physics step, because FixedUpdate clears it as soon as it
        // applies it.
        if (Util.KeyPressed(KeyCode.Space))
        {
            Carrinho_HandBrake = true;
        }
    }

    /// <summary>
    /// The AI steers toward waypoint Carrinho_pcNextStep. It passes -Py so that the heading matches
    /// the transform's yaw, with 0 meaning +z. When the track has no points, the previous inputs
    /// stay in place.
    /// </summary>
    private void GeraMovComputador()
    {
        if (Pista.uboundCaminhoPista == 0) return;

        float Px = Pista.CaminhoPista[Carrinho_pcNextStep].left - GetCarrinho_left();
        float Py = Pista.CaminhoPista[Carrinho_pcNextStep].Top - GetCarrinho_Top();
        var ang = CalculaAngulo(Px, -Py);
        int v1, v2, vtot;
        //atual direita
        v1 = (int)(360 + GetCarrinhoDirecao() - ang) % 360;
        //atual esquerda
        v2 = (int)(360 + ang - GetCarrinhoDirecao()) % 360;
        vtot = v2 >= v1 ? v1 : v2;
        //determina velocidade máxima
        float mxv = GetVelMax();
        // The target speed comes from the nearest waypoint, falling back to waypoint 0 when the
        // index is past the last point. The AI coasts at or above that speed and uses full
        // throttle below it.
        if (Carrinho_PontoProx > Pista.uboundCaminhoPista)
        {
            mxv = Pista.CaminhoPista[0].Velocidade;
        }
        else
        {
            mxv = Pista.CaminhoPista[Carrinho_PontoProx].Velocidade;
        }

        if (GetCarrinho_Velocidade() >= mxv)
        {
            Carrinho_keyAce = 0.0f;
        }
        else
        {
            Carrinho_keyAce = 1.0f;
        }

        // A car that is standing still always accelerates, even when the waypoint speed is 0 or
        // less.
        if (GetCarrinho_Velocidade() == 0 && Carrinho_keyAce == 0.0f)
        {
            Carrinho_keyAce = 1.0f;
        }

        if (vtot < 5)
        {
            Carrinho_keyDir = 0.0f;
        }
        else if (v1 < v2)
        {
            Carrinho_keyDir = -1.0f;
        }
        else
        {
            Carrinho_keyDir = 1.0f;
        }

    }



    /// <summary>
    /// Finds the waypoint nearest to the car, stores a signed distance to it, and advances the AI
    /// target Carrinho_pcNextStep. It ends by refreshing the progress counter through
    /// CalculaNew_Carrinho_DistPonto.
    /// </summary>
    private void AchaPontoMaisProximo(bool x)
    {
        int idx = 0;
        float DistCalc;
        int NewCarrinh_Idx;
        int IdxP, IdxE, i;

        if (!GetCarrinho_Visible())
        {
            return;
        }

        // Unless force is set, a race that is not live resets the nearest point and distance to 0.
        if (!force && !Principal.Valendo)
        {
            Carrinho_PontoProx = 0;
            Carrinho_DistPonto = 0;
            return;
        }

        var primeiro = true;
        var NewCarrinh_Dist = 0.0f;
        NewCarrinh_Idx = 0;

        if (Pista.uboundCaminhoPista == 0) return;

        // This is a linear scan over indices 0 to ubound inclusive. Because the comparison is a
        // strict <, a tie keeps the earlier index.
        while (true)
        {
            DistCalc = Dist2obj(Pista.CaminhoPista[idx].Top, Pista.CaminhoPista[idx].left,
                GetCarrinho_Top(), GetCarrinho_left());
            if (primeiro)
            {
                primeiro = false;
                NewCarrinh_Dist = DistCalc;
            }
            else if (DistCalc < NewCarrinh_Dist)
            {
                NewCarrinh_Idx = idx;
                NewCarrinh_Dist = DistCalc;
            }

            if (idx >= Pista.uboundCaminhoPista)
            {
                break;
            }

            idx = idx + 1;
        }


        ang = Pista.CaminhoPista[NewCarrinh_Idx].Angulo / 10;
        // The waypoint's Angulo is grouped into 10-degree sectors from 0 to 35. For each sector,
        // the distance becomes negative when the car lies on one particular side of the point.
        // Sectors outside 0 to 35 leave it positive.
        switch (Pista.CaminhoPista[NewCarrinh_Idx].Angulo / 10)
        {
            case 0:
            case 1:
            case 2:
            case 34:
            case 35:
                if (GetCarrinho_Top() < Pista.CaminhoPista[NewCarrinh_Idx].Top)
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                if ((GetCarrinho_Top() < Pista.CaminhoPista[NewCarrinh_Idx].Top) && (GetCarrinho_left() < Pista.CaminhoPista[NewCarrinh_Idx].left))
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                if (GetCarrinho_left() < Pista.CaminhoPista[NewCarrinh_Idx].left)
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 12:
            case 13:
            case 14:
            case 15:
                if ((GetCarrinho_Top() > Pista.CaminhoPista[NewCarrinh_Idx].Top) && (GetCarrinho_left() < Pista.CaminhoPista[NewCarrinh_Idx].left))
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                if (GetCarrinho_Top() > Pista.CaminhoPista[NewCarrinh_Idx].Top)
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;

            case 21:
            case 22:
            case 23:
            case 24:
                if ((GetCarrinho_Top() > Pista.CaminhoPista[NewCarrinh_Idx].Top) && (GetCarrinho_left() > Pista.CaminhoPista[NewCarrinh_Idx].left))
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
                if (GetCarrinho_left() > Pista.CaminhoPista[NewCarrinh_Idx].left)
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
            case 30:
            case 31:
            case 32:
            case 33:
                if ((GetCarrinho_Top() < Pista.CaminhoPista[NewCarrinh_Idx].Top) && (GetCarrinho_left() > Pista.CaminhoPista[NewCarrinh_Idx].left))
                {
                    NewCarrinh_Dist = (int)(0 - NewCarrinh_Dist);
                }
                break;
        }

        

        Carrinho_PontoProx = NewCarrinh_Idx;
        Carrinho_DistPonto = (int)NewCarrinh_Dist;

        // IdxP is the nearest point and IdxE the point after it, never behind the current target
        // and wrapped to 0. Within 10 units of the nearest point, the next one is the candidate.
        IdxP = Carrinho_PontoProx;
        if (IdxP > Pista.uboundCaminhoPista) { IdxP = 0; }
        IdxE = IdxP + 1;
        if (IdxE < Carrinho_pcNextStep) { IdxE = Carrinho_pcNextStep; }
        if (IdxE > Pista.uboundCaminhoPista) { IdxE = 0; }
        var b = Mathf.Abs(Carrinho_DistPonto);

        if (b < 10) { i = IdxE; } else { i = IdxP; }

        // The target moves only one step forward, or wraps from the last point to 0. For example,
        // with target 7, nearest point 7 and distance 4, the candidate is 8, so the target becomes
        // 8. Candidates that skip ahead or go backwards are ignored.
        if (i == (Carrinho_pcNextStep + 1))
        {
            Carrinho_pcNextStep = i;
        }
        if (Carrinho_pcNextStep == Pista.uboundCaminhoPista && i == 0)
        {
            Carrinho_pcNextStep = 0;
        }


        // This overwrites the signed distance above, which therefore only affected the choice of
        // target. It also calls GetPonto every step, keeping pontoAnt and pontoProx current.
        CalculaNew_Carrinho_DistPonto();

    }


    private void CalculaNew_Carrinho_DistPonto()
    {
        // Progress plus one, wrapped by the waypoint count, gives the next point on the current
        // lap. For example, with ubound 99 and progress 205, it gives 6. The stored distance is
        // always 0 or negative, truncated to an int.
        var idx = GetPonto() + 1;
        idx = idx % (Pista.uboundCaminhoPista + 1);
        var val = -Vector2.Distance(new Vector2(GetCarrinho_Top(), GetCarrinho_left()),
            new Vector2(Pista.CaminhoPista[idx].Top, Pista.CaminhoPista[idx].left));
        Carrinho_DistPonto = (int)val;
    }

    /// <summary>
    /// Returns a heading in whole degrees from 0 to 359, with 0 toward -catY and 90 toward +catX.
    /// For example, (1,-1) gives 45, (1,1) gives 135, (-1,-1) gives 315, and a zero vector gives 0.
    /// </summary>
    private int CalculaAngulo(float catX, float catY)
    {
        float ang;
        var hipot = Mathf.Sqrt(catY * catY + catX * catX);
        if (hipot == 0)
        {
            return 0;
        }

        if (catY == 0)
        {
            if (catX > 0) { return 90; } else { return 270; }
        }
        else if (catX == 0)
        {
            if (catY > 0) { return 180; } else { return 0; }
        }
        else
        {

            ang = Mathf.Asin(catX / hipot);
            if (catY > 0)
            {
                return (int)((180 - ang * Mathf.Rad2Deg + 360) % 360);
            }
            else
            {
                return (int)((ang * Mathf.Rad2Deg + 360) % 360);
            }
        }
    }

    /// <summary>
    /// This is the straight-line distance in the x/z plane between two points given as top and
    /// left.
    /// </summary>
    private float Dist2obj(float pObj1Top, float pObj1Left, float pObj2Top, float pObj2Left)
    {
        return Mathf.Sqrt((pObj2Left - pObj1Left) * (pObj2Left - pObj1Left) + (pObj2Top - pObj1Top) * (pObj2Top - pObj1Top));
    }

    void Update()
    {
        // The map only cycles while the main camera is enabled.
        if (Util.KeyPressed(KeyCode.M))
        {
            Camera c = GameObject.Find("MainCamera").GetComponent<Camera>();
            if (c.enabled)
            {
                ChangeMap m = GameObject.Find("mapa2").GetComponent<ChangeMap>();
                m.NextMap();
            }
        }
    }

    void FixedUpdate()
    {

        // Progress is updated before the finish check so that the lap count and waypoint state
        // come from this step.
        AchaPontoMaisProximo(true);

        // The flag is cleared whenever a race is live and not finished, so each race reports its
        // finish once.
        if (Principal.Valendo && !Principal.CorridaTerminou)
        {
            jaEnviouComandoTermino = false;
        }

        var VoltasMax = Principal.voltas;
        var Voltas = GetComponent<ContaVoltas>().voltas;
        // Once the lap count passes the race length, the car switches to AI driving and the race
        // is marked finished. A car in position 1 at that moment keeps the first-place flag for
        // the end message.
        if (Voltas > VoltasMax)
        {
            IsBot = true;
            Principal.CorridaTerminou = true;

            if(posicao == 1)
            {
                isPrimeiroLugar = true;
            }

            // Only the main car sends the finish command, with the elapsed time since race start
            // in milliseconds.
            if (isPrincipal && !jaEnviouComandoTermino)
            {
                jaEnviouComandoTermino = true;
                NetworkPlayer networkPlayer = GetComponent<NetworkPlayer>();
                if ( networkPlayer != null)
                {
                    var tempoTotal = DateTime.Now - Principal.inicioCorrida;
                    networkPlayer.CallCmdTerminou( tempoTotal.TotalMilliseconds, Voltas);
                }
            }
        }

        if ( Principal.Valendo )
        {
            CanMoveNow();

            if (isPrincipal)
            {
                Principal.CalculaPosicoes();
            }

            // Cars that are neither bots nor the main car keep whatever inputs they already hold.
            if( IsBot )
            {
                GeraMovComputador();
            }
            else if ( isPrincipal )
            {
                GetInput();
            }


        }
        else
        {
            if (isPrincipal)
            {
                Principal.CalculaPosicoes();
            }
            // Before the race goes live, every car is held kinematic with zero input.
            StopImediately();
        }



        // Speed here is in raw physics units truncated to an int, unlike GetVel. Forward drive
        // stops above 80 and reverse drive above 30.
        float acelVel = 80.0f;
        float brecVel = 30.0f;
        speed = (int)GetComponent<Rigidbody>().velocity.magnitude;
        steer = Carrinho_keyDir;
        if (steer > 1) steer = 1;
        if (steer < -1) steer = -1;
        forward = Carrinho_keyAce > 0 ? 1 : 0;
        back = Carrinho_keyAce < 0 ? 1 : 0;
        // Direction mode can change only while speed truncates to 0. Pressing back then enters
        // reverse mode, and pressing forward leaves it. While moving, the opposite key brakes
        // instead, and reverse drive uses 0.7 of the power.
        if (speed == 0)
        {
            if (back > 0) reverse = true;
            if (forward > 0) reverse = false;
        }
        motor = 0.0f;
        if (reverse)
        {
            brake = forward;
            if (speed < brecVel) motor = -0.7f * back;
        }
        else
        {
            brake = back;
            if (speed < acelVel) motor = forward;
        }
        // The front brake torques stay at zero, since only the rear wheels get braking below.
        scrWeel.rearWheel1.brakeTorque = 0.0f;
        scrWeel.rearWheel2.brakeTorque = 0.0f;
        scrWeel.frontWheel1.brakeTorque = 0.0f;
        scrWeel.frontWheel2.brakeTorque = 0.0f;

        TestaChao();

        if (Carrinho_HandBrake)
        {
            Carrinho_HandBrake = false;
            // The brake factor 10 gives brake_max times 10, which is 500 with the default 50, for
            // this step only.
            brake = 10.0f;
        }

        float motorSpeed = motor_max * motor;
        scrWeel.rearWheel1.motorTorque = motorSpeed;
        scrWeel.rearWheel2.motorTorque = motorSpeed;
        scrWeel.rearWheel1.brakeTorque = brake_max * brake;
        scrWeel.rearWheel2.brakeTorque = brake_max * brake;
        // With steer_max 20, a full left input of -1 turns the front wheels -20 degrees.
        scrWeel.frontWheel1.steerAngle = steer_max * steer;
        scrWeel.frontWheel2.steerAngle = steer_max * steer;
    }



    public void CanMoveNow()
    {
        GetComponent<Rigidbody>().isKinematic = false;
    }

    /// <summary>
    /// Also clears the first-place flag, so it is reset on every step in which the race is not
    /// live.
    /// </summary>
    public void StopImediately()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        Carrinho_keyAce = 0.0f;
        Carrinho_keyDir = 0.0f;

        isPrimeiroLugar = false;
    }


    void OnGUI()
    {
        if (isPrincipal && (Camera.main != null))
        {
            float sx = 0.2f;
            float sy = 0.3f;
            var vel = GetVel();

            GUI.Label(new Rect(5.0f, Screen.height - 20, 200, 20), versionF1Game);

            // The gauge frame ranges from 0 to 20. For example, vel 150 gives frame 10 and loads
            // "vel/vel10", while vel 75 gives "vel/vel05".
            var velRoundLabel = (vel * 20) / 300;
            if (velRoundLabel < 0) velRoundLabel = 0;
            if (velRoundLabel > 20) velRoundLabel = 20;

            var velGaugeImgMaterial = Resources.Load<Material>("vel/vel" + (velRoundLabel < 10 ? "0" : "") + velRoundLabel);

            var velGaugeImg = Camera.main.transform.Find("velocimetro");
            velGaugeImg.GetComponent<MeshRenderer>().material = velGaugeImgMaterial;
            velGaugeImg.transform.Find("vel").GetComponent<TextMesh>().text = ( vel ).ToString("000") ;

            var status = Camera.main.transform.Find("status");
            var qtdVoltasMax = Principal.voltas;
            var qtdVoltasCarro = GetComponent<ContaVoltas>().voltas;
            // After the finish, the lap display is capped at max/max.
            String m = "" + qtdVoltasCarro + "/" + qtdVoltasMax;
            if(qtdVoltasCarro > qtdVoltasMax)
            {
                m = "" + qtdVoltasMax + "/" + qtdVoltasMax;
            }
            status.transform.Find("voltas").GetComponent<TextMesh>().text = m;

            var temposVolta = GetComponent<ContaVoltas>().tempos;

            TimeSpan? MsgCronometro = null;

            // From lap 1 onward, the timer shows time since the current lap started. After the
            // finish, it shows the total from race start to the recorded time of the last lap.
            // Before lap 1, it passes null.
            if (qtdVoltasCarro >= 1)
            {
                //do próximo
                var ultimaVolta = GetComponent<ContaVoltas>().inicioVolta;
                MsgCronometro = (DateTime.Now) - ultimaVolta;
                //total
                if (qtdVoltasCarro > qtdVoltasMax)
                {
                    MsgCronometro = temposVolta[qtdVoltasMax] - Principal.inicioCorrida;
                }
            }
            status.transform.Find("tempo").GetComponent<TextMesh>().text = Util.FormatTimeSpan( MsgCronometro );

            status.transform.Find("posicao").GetComponent<TextMesh>().text = "" + this.posicao + "/" + Principal.QtdCarros;


            var temposStr = GetComponent<ContaVoltas>().temposStr;
            for( int i = 0; i < temposStr.Length; i++ )
            {
                GUI.Label(new Rect( Screen.width-60, 20+10*i, 200, 20 ), temposStr[i] );
            }

            // The gauge is pushed left in proportion to the screen's aspect ratio. At 4:3 or
            // narrower it sits at -1.27, and at 16:9 it moves to about -1.69.
            var apRatio = (float)Screen.width / Screen.height;
            if(apRatio <= 4.0f / 3.0f)
            {
                Util.SetLocalPositionX( velGaugeImg.transform, -1.27f );
            } else
            {
                Util.SetLocalPositionX(velGaugeImg.transform, -(1.27f * apRatio / (4.0f/3.0f)));
            }


            //testa se terminou corrida
            if ( qtdVoltasCarro > qtdVoltasMax )
            {
                // The end-of-race message is shown only when the game is not a network game.
                if( !Principal.GetInstance().networkGame )
                {
                    String msgFim;
                    if (isPrimeiroLugar)
                    {
                        msgFim = "Parabéns!\nVocê ficou em\n1º Lugar";
                    } else
                    {
                        msgFim = "Fim de Jogo.\nVocê ficou em\n" + this.posicao + "º Lugar";
                    }
                    Principal.GetInstance().MostraMensagem(msgFim);
                }
            } else
            {
                Principal.GetInstance().OcultaMensagem();

                if(qtdVoltasCarro == 0)
                {
                    var agora = DateTime.Now;
                    // Each countdown threshold that has not yet passed calls MostraContagem in
                    // turn, from 1 up to 3. Once tempoContagem3 has passed, this sets
                    // Principal.Valendo, which starts the race.
                    if (agora <= Principal.tempoContagem3)
                    {
                        if (agora <= Principal.tempoContagem3)
                        {
                            Principal.GetInstance().MostraContagem(1);
                        }
                        if (agora <= Principal.tempoContagem2)
                        {
                            Principal.GetInstance().MostraContagem(2);
                        }
                        if (agora <= Principal.tempoContagem1)
                        {
                            Principal.GetInstance().MostraContagem(3);
                        }
                    } else
                    {
                        Principal.GetInstance().OcultaContagem();
                        Principal.Valendo = true;
                    }
                } else
                {
                    Principal.GetInstance().OcultaContagem();
                }
            }

            GUI.Label(new Rect( 20, Screen.height - 30, 200, 20 ), "RPM: " + scrWeel.rearWheel1.rpm.ToString("000.0") );

            if (mostraBotoesAcelerarBrecar)
            {
                // Buttons are sx=20% of the screen wide and sy=30% tall. With steering buttons
                // shown, the right-turn button takes the middle right slot, so accelerate moves
                // up. For example, at height 1000, brake sits at y 700, right turn at 400 and
                // accelerate at 100.
                float yWidthAcelerar = Screen.height * (1.0f - (sy * 2));
                if (mostraBotoesVirar)
                {
                    yWidthAcelerar = Screen.height * (1.0f - (sy * 3));
                }
                if (GUI.RepeatButton(new Rect(Screen.width * (1.0f - sx), yWidthAcelerar, Screen.width * sx, Screen.height * sy), "^"))
                {
                    botaoAcelerar = true;
                }
                else
                {
                    botaoAcelerar = false;
                }
            }

            // The brake button is also shown in automatic-acceleration mode, since that mode gives
            // no other way to brake or reverse.
            if (mostraBotoesAcelerarBrecar || aceleraAutomatico)
            {
                if (GUI.RepeatButton(new Rect(Screen.width * (1.0f - sx), Screen.height * (1.0f - sy), Screen.width * sx, Screen.height * sy), "v"))
                {
                    botaoVoltar = true;
                }
                else
                {
                    botaoVoltar = false;
                }
            }

            if (mostraBotoesVirar)
            {
                if (GUI.RepeatButton(new Rect(0, Screen.height * (1.0f - (sy * 2)), Screen.width * sx, Screen.height * sy), "<"))
                {
                    botaoVirarEsquerda = true;
                }
                else
                {
                    botaoVirarEsquerda = false;
                }
                if (GUI.RepeatButton(new Rect(Screen.width * (1.0f - sx), Screen.height * (1.0f - (sy * 2)), Screen.width * sx, Screen.height * sy), ">"))
                {
                    botaoVirarDireita = true;
                }
                else
                {
                    botaoVirarDireita = false;
                }
            }
        }
    }

    private int GetVel()
    {
        return (int)((GetComponent<Rigidbody>().velocity.magnitude) * (300.0f / 80.0f));
    }

    /// <summary>
    /// Any axis setting other than "y" or "z", including a missing one, reads the x axis.
    /// </summary>
    float LePreferenciaEixo()
    {
        float val = 0;

        if (rotacao_eixo == "y")
        {
            val = Input.acceleration.y;
        }
        else if (rotacao_eixo == "z")
        {
            val = Input.acceleration.z;
        }
        else
        {
            val = Input.acceleration.x;
        }

        if (rotacao_inverter)
        {
            val *= -1;
        }

        return val;
    }

    void TestaChao()
    {
        // Because the checks short-circuit, wheels after the first one on grass are not tested.
        // The skid sound starts only when it is not already playing, so it is not restarted every
        // step.
        if (TestaEhGrama(scrWeel.rearWheel1) || TestaEhGrama(scrWeel.rearWheel2) || TestaEhGrama(scrWeel.frontWheel1) || TestaEhGrama(scrWeel.frontWheel2))
        {

            if (GetVel() != 0)
            {
                if (!derrapaSom.isPlaying)
                {
                    derrapaSom.enabled = true;
                    derrapaSom.Play();
                }
            }
            else
            {
                derrapaSom.Stop();
            }
        }
        else
        {
            derrapaSom.Stop();
        }
    }

    private bool TestaEhGrama(WheelCollider wheel)
    {
        WheelHit wHit;
        if (wheel.GetGroundHit(out wHit))
        {
            // Terrain hits return false without calling the asphalt handler. Other colliders count
            // as grass when their material name, with the " (Instance)" suffix removed, is
            // "s_grama".
            if (wHit.collider.GetType() != typeof(TerrainCollider))
            {

                var matrialName = wHit.collider.material.name.Replace(" (Instance)", string.Empty);

                if (matrialName == "s_grama")
                {
                    PisouNaGrama(wheel);
                    return true;
                }
                PisouNoAsfalto(wheel);

                return false;
            }
        }
        else
        {
            PisouNoAsfalto(wheel);
        }
        return false;
    }

    void PisouNoAsfalto(WheelCollider wheel)
    {
    }


    void PisouNaGrama(WheelCollider wheel)
    {
    }

    void CorrigePosicao()
    {
    }
}
