/*
 * Turns the text resource "pista/<name>" into a track under a given object. From the third line
 * on, each character is a grid cell: it is stored in PQuads, track characters get a straight,
 * curve or start prefab, and the start cell sets iniDir and the grid positions in Posicao. A
 * second pass walks the grid from the start cell, turning at curves and recording angle, speed and
 * position per cell in CaminhoPista. It stops on returning to the start or at MAXCAMINHO, which
 * sets PistaInvalida. All results are static, so each load replaces the previous track's data.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class Pista : MonoBehaviour
{
    public static int rows = 0; // preenchido em CarregaPista()
    public static int cols = 0; // preenchido em CarregaPista()

    /// <summary>
    /// Capacity of CaminhoPista; a walk that reaches it ends and marks the track invalid.
    /// </summary>
    public static int MAXCAMINHO = 25535;
    /// <summary>
    /// Character codes indexed [x, y]; a line of more than 255 characters, or more than 255 grid
    /// lines, would index past it.
    /// </summary>
    public static byte[,] PQuads = new byte[255,255];
    public static PistaCaminhoPista[] CaminhoPista = new PistaCaminhoPista[MAXCAMINHO];

    public static int uboundCaminhoPista = 0;
    /// <summary>
    /// Slots 1-10 hold the start grid positions; slot 0 is never written.
    /// </summary>
    public static Vector3[] Posicao = new Vector3[11];
    public static bool PistaInvalida = false;

    private static GameObject prefabReta;
    private static GameObject prefabCurva;
    private static GameObject prefabLargada;
    private static GameObject prefabWayPoint;

    /// <summary>
    /// Start heading in degrees, set by the start cell: 270 for '\'', 0 for '$', 90 for '%', 180
    /// for '&amp;'. It also seeds PAngulo for the path walk.
    /// </summary>
    public static int iniDir;

    public Pista(){}

    /// <summary>
    /// Order matters because Principal.nPista indexes into this list: the dedicated list has 12
    /// names and the full one 15, so indexes after "FACINHO" differ between the two.
    /// </summary>
    public static string[] GetNomesPistas()
    {
        // nao mostra  pistas a seguir quando o comando passar o exe nos parametros "F1GameDedicado" ou "F1GameLinuxDedicado"

        bool IsDedicado = Environment.CommandLine.Contains("F1GameDedicado") || Environment.CommandLine.Contains("F1GameLinuxDedicado");
        System.Collections.Generic.List<string> Nomes = new System.Collections.Generic.List<string>();

        Nomes.Add("sorte");
        Nomes.Add("pista0");
        Nomes.Add("pista1");
        Nomes.Add("tijolo_celular1990");
        Nomes.Add("FACINHO");

        // se nao for dedicado
        if (!IsDedicado)
            Nomes.Add("trilha_sul");

        Nomes.Add("natal");
        Nomes.Add("nova");
        Nomes.Add("nova2");
        Nomes.Add("trilha_norte");
        Nomes.Add("trilha_leste");

        // se nao for dedicado
        if (!IsDedicado)
            Nomes.Add("supernova");

        Nomes.Add("pista3");
        Nomes.Add("pista2");

		if (!IsDedicado)
			Nomes.Add("kamikase");

        return Nomes.ToArray();
    }

    /// <summary>
    /// Height given to every start position.
    /// </summary>
    public static float CAR_POSITION_Y = 0.09300264f;
    
    /// <summary>
    /// Loads the text asset and prefabs on every call and overwrites all the static results;
    /// objPista receives both the track pieces and the waypoint markers.
    /// </summary>
    public static void CarregaPista(GameObject objPista, string nomePista)
    {
        uboundCaminhoPista = 0;
       
        TextAsset objFile = Resources.Load<TextAsset>("pista/" + nomePista);

        prefabReta = Resources.Load<GameObject>("prefab/f1reta");
        prefabCurva = Resources.Load<GameObject>("prefab/f1curva");
        prefabLargada = Resources.Load<GameObject>("prefab/f1largada");
        prefabWayPoint = Resources.Load<GameObject>("prefab/WayPoint");

        // PlayerPrefs returns 0 for a missing key, so an unset level behaves like 10. Example:
        // level 5 scales every speed by 0.5.
        int nivel = PlayerPrefs.GetInt("nivel");

        if (nivel == 0)
            nivel = 10;

        int x, y;
        int colIni = 0;
        int rowIni = 0;
        cols = 0;
        rows = 0;

        // Splits on any kind of line break; the first two lines are skipped, and a trailing break
        // yields an empty last line that still counts in rows.
        string[] lines = Regex.Split(objFile.text, "\r\n|\n|\r");
        char[] chars;
        for (int i = 0; i < lines.Length; i++)
        {
            if (i > 1)
            {
                rows++;
                y = i - 2;
                chars = lines[i].ToCharArray();
                
                long left = 0;

                // para cada coluna, preenche all quads
                for (x = 0; x < chars.Length; x++)
                {
                    // cols ends as the length of the longest line; shorter lines leave their tail
                    // cells unwritten.
                    if (x + 1 > cols)
                        cols = x + 1;

                    // Convert.ToByte throws for a character whose code is above 255.
                    PQuads[x,y] = Convert.ToByte(chars[x]);

                    // coloca a reta na tela
                    if (chars[x] == ')')
                    {
                        // Cells sit 45 units apart, x to the right and each row toward negative z.
                        // Example: cell x=3, y=2 is placed at (135, 0, -90).
                        CriaPecaPista(objPista, prefabReta, new Vector3((45 * x), 0.0f, -45 * y), Quaternion.AngleAxis(0, Vector3.up));
                    }

                    if (chars[x] == '(')
                    {
                        CriaPecaPista(objPista, prefabReta, new Vector3((45 * x), 0.0f, -45 * y), Quaternion.AngleAxis(90, Vector3.up));
                    }

                    if (chars[x] == '/')
                    {
                        CriaPecaPista(objPista, prefabCurva, new Vector3((45 * x), 0.0f, -45 * y), Quaternion.AngleAxis(0, Vector3.up));
                    }

                    if (chars[x] == ',')
                    {
                        CriaPecaPista(objPista, prefabCurva, new Vector3((45 * x), 0f, -45 * y), Quaternion.AngleAxis(90, Vector3.up));
                    }

                    if (chars[x] == '-')
                    {
                        CriaPecaPista(objPista, prefabCurva, new Vector3((45 * x), 0f, -45 * y), Quaternion.AngleAxis(180, Vector3.up));
                    }

                    if (chars[x] == '.')
                    {
                        CriaPecaPista(objPista, prefabCurva, new Vector3((45 * x), 0f, -45 * y), Quaternion.AngleAxis(-90, Vector3.up));
                    }
                                       
                    if (chars[x] == '\'')
                    {
                        CriaPecaPista(objPista, prefabLargada, new Vector3((45 * x), 0f, -45 * y), Quaternion.AngleAxis(0, Vector3.up));
                        
                        colIni = x;
                        rowIni = y;
                        iniDir = 270;

                        // Five pairs fill slots 1-10, with left growing by 30 per pair. Example
                        // for '\'' at x=2, y=1: slot 1 at x 90, z -50; slot 2 at x 105, z -40;
                        // slot 3 at x 120, z -50.
                        for (int i1=1; i1 <= 9; i1 = i1 + 2)
                        {
                            Posicao[i1].z = y * -45 - 5;
                            Posicao[i1].x = ((x) * 45) + left;
                            Posicao[i1].y = CAR_POSITION_Y;

                            Posicao[i1 + 1].z = y * -45 + 5;
                            Posicao[i1 + 1].x = ((x) * 45) + (left + 15);
                            Posicao[i1 + 1].y = CAR_POSITION_Y;
                            left = left + 30;
                        }
                    }

                    if (chars[x] == '$')
                    {
                        CriaPecaPista (objPista, prefabLargada, new Vector3 ((45 * x), 0f, -45 * y),
                            Quaternion.AngleAxis (90, Vector3.up));

                        colIni = x;
                        rowIni = y;
                        iniDir = 0;

                        // The same grid laid out along negative z: cars sit 5 units either side of
                        // the cell's x and step back 15, then 30, per pair.
                        for (int i1 = 1; i1 <= 9; i1 += 2)
                        {
                            Posicao [i1].z = y * -45 - left;
                            Posicao [i1].x = ((x * 45) + 5);
                            Posicao[i1].y = CAR_POSITION_Y;

                            Posicao [i1 + 1].z = y * -45 - (left + 15);
                            Posicao [i1 + 1].x = ((x * 45) - 5);
                            Posicao[i1 + 1].y = CAR_POSITION_Y;

                            left = left + 30;
                        }
                    }

                    if (chars[x] == '%')
                    {
                        CriaPecaPista (objPista, prefabLargada, new Vector3((45 * x), 0f, -45 * y), Quaternion.AngleAxis (180, Vector3.up));

                        colIni = x;
                        rowIni = y;
                        iniDir = 90;

                        // Grid laid out toward negative x, with cars 5 units either side of the
                        // row's z.
                        for (int i1 = 1; i1 <= 9; i1 += 2) {
                            Posicao[i1].z = ((y * -45) + 5);
                            Posicao[i1].x = ((x * 45) - left);
                            Posicao[i1].y = CAR_POSITION_Y;

                            Posicao[i1 + 1].z = ((y * -45) - 5);
                            Posicao[i1 + 1].x = ((x * 45) - (left + 15));
                            Posicao[i1 + 1].y = CAR_POSITION_Y;

                            left = left + 30;
                        }
                    }

                    if (chars[x] == '&') {
						CriaPecaPista (objPista, prefabLargada, new Vector3 ((45 * x), 0f, -45 * y), 
                            Quaternion.AngleAxis (-90, Vector3.up));

                        colIni = x;
                        rowIni = y;
                        iniDir = 180;

                        // Grid laid out toward positive z, with cars 5 units either side of the
                        // cell's x.
                        for (int i1 = 1; i1 <= 9; i1 += 2) 
                        {
                            Posicao [i1].z = ((y * -45) + left);
                            Posicao [i1].x = ((x * 45) - 5);
                            Posicao[i1].y = CAR_POSITION_Y;

                            Posicao [i1 + 1].z = ((y * -45) + (left + 15));
                            Posicao [i1 + 1].x = ((x * 45) + 5);
                            Posicao[i1 + 1].y = CAR_POSITION_Y;

                            left = left + 30;
                        }
                    }
                }
            }
        }

        // ajusta pontos da pista
        int tam = 45;
        // sinalTop of -1 turns row y into negative z, matching where the pieces were placed;
        // origem 0 adds no offset.
        int sinalLeft = 1;
        int sinalTop = -1;
        int origem = 0;

        // Example with level 10: velRetilinea 300, velAltaCurva 250, velBaixaCurva 200,
        // velBaixaInicioCurva 150.
        float fNivel = nivel * 0.1f;
        float velRetilinea = 300 * fNivel;
        float velAltaCurva = 250 * fNivel;
        float velBaixaCurva = 200 * fNivel;
        float velBaixaInicioCurva = 150 * fNivel;
        // Curve waypoints are moved 12 units from the cell center on each axis.
        int desvioCurva = 12;
        
        // 'R' marks a straight cell, 'D' and 'E' the two turn senses and '0' an empty cell;
        // lastSent starts blank so the first cell never matches it.
        char sent = 'R';
        char lastSent = ' ';

        x = colIni;
        y = rowIni;
        int yUbound = 0;
        
        bool fez = true;

        int PAngulo = iniDir;

        PistaInvalida = false;

        // Each pass writes one CaminhoPista entry and one WayPoint marker for the current cell,
        // turns PAngulo at curves, then steps one cell in that heading.
        while (fez)
        {
            CaminhoPista[yUbound] = new PistaCaminhoPista();

            // Cases are character codes: 44 ',', 45 '-', 46 '.', 47 '/'.
            switch (PQuads[x, y])
            {
                case 44: //,
                // Each curve accepts two incoming headings and turns 90 degrees, and its Angulo is
                // the diagonal between the old and new heading. Example: ',' at x=4, y=2 entered
                // at heading 0 gets Angulo 45, heading 90, Top -(90+12) = -102 and left 180+12 =
                // 192. Entered from any other heading, PAngulo and sent keep their previous
                // values.
                if (PAngulo == 0)
                {
                    CaminhoPista[yUbound].Angulo = 45;
                    PAngulo = 90;
                    sent = 'D';
                }

                if (PAngulo == 270)
                {
                    CaminhoPista[yUbound].Angulo = 225;
                    PAngulo = 180;
                    sent = 'E';
                }

                CaminhoPista[yUbound].Velocidade = (int)velAltaCurva;
                CaminhoPista[yUbound].Top = ((y * tam) + desvioCurva) * sinalTop + origem;
                CaminhoPista[yUbound].left = ((x * tam) + desvioCurva) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));
                break;

                case 45: //-
                if (PAngulo == 0)
                {
                    CaminhoPista[yUbound].Angulo = 315;
                    PAngulo = 270;
                    sent = 'E';
                }

                if (PAngulo == 90)
                {
                    CaminhoPista[yUbound].Angulo = 135;
                    PAngulo = 180;
                    sent = 'D';
                }

                CaminhoPista[yUbound].Velocidade = (int)velAltaCurva;
                CaminhoPista[yUbound].Top = ((y * tam) + desvioCurva) * sinalTop + origem;
                CaminhoPista[yUbound].left = ((x * tam) - desvioCurva) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));
                break;

                case 46: //.
                if (PAngulo == 90)
                {
                    CaminhoPista[yUbound].Angulo = 45;
                    PAngulo = 0;
                    sent = 'E';
                }

                if (PAngulo == 180)
                {
                    CaminhoPista[yUbound].Angulo = 225;
                    PAngulo = 270;
                    sent = 'D';
                }

                CaminhoPista[yUbound].Velocidade = (int)velAltaCurva;
                CaminhoPista[yUbound].Top = ((y * tam) - desvioCurva) * sinalTop + origem;
                CaminhoPista[yUbound].left = ((x * tam) - desvioCurva) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,						
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));

                break;

                case 47: ///
                if (PAngulo == 180)
                {
                    CaminhoPista[yUbound].Angulo = 135;
                    PAngulo = 90;
                    sent = 'E';
                }

                if (PAngulo == 270)
                {
                    CaminhoPista[yUbound].Angulo = 315;
                    PAngulo = 0;
                    sent = 'D';
                }

                CaminhoPista[yUbound].Velocidade = (int)velAltaCurva;
                CaminhoPista[yUbound].Top = ((y * tam) - desvioCurva) * sinalTop + origem;
                CaminhoPista[yUbound].left = ((x * tam) + desvioCurva) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));
                break;

                // A cell holding 0 stops movement (PAngulo -1), so the walk repeats this cell
                // until MAXCAMINHO ends it with PistaInvalida set.
                case 0:
                CaminhoPista[yUbound].Angulo = -1;
                sent = '0';
                PAngulo = -1;

                CaminhoPista[yUbound].Velocidade = 0;
                CaminhoPista[yUbound].Top = (y * tam) * sinalTop + origem;
                CaminhoPista[yUbound].left = (x * tam) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));
                break;

                // Every other character, including straights, start cells and spaces, keeps the
                // current heading at straight speed.
                default:
                CaminhoPista[yUbound].Angulo = PAngulo;
                sent = 'R';
                CaminhoPista[yUbound].Velocidade = (int)velRetilinea;
                CaminhoPista[yUbound].Top = (y * tam) * sinalTop + origem;
                CaminhoPista[yUbound].left = (x * tam) * sinalLeft + origem;

                CriaPecaPista(objPista, prefabWayPoint,
                    new Vector3(CaminhoPista[yUbound].left, 0f, CaminhoPista[yUbound].Top),
                    Quaternion.AngleAxis(CaminhoPista[yUbound].Angulo, Vector3.up));
                break;
            }

            // Two consecutive turns with the same sense make a 180-degree turn over two cells, so
            // three entries are slowed. Example at level 10: entries n-2, n-1 and n become 200,
            // 150 and 200. A walk from a start cell begins with an 'R' entry, so this needs
            // yUbound of at least 2 and the indexes stay in range.
            if (sent != 'R') 
            {
                if (sent == lastSent) 
                {
                    CaminhoPista[yUbound].Velocidade = (int)velBaixaCurva;
                    CaminhoPista[yUbound - 1].Velocidade = (int)velBaixaInicioCurva;
                    CaminhoPista[yUbound - 2].Velocidade = (int)velBaixaCurva;
                }
            }

            lastSent = sent;

            // Heading 0 moves up a row, 90 right, 180 down and 270 left; -1 stays put.
            switch (PAngulo)
            {
                case 0:
                    y--;
                    break;
                case 90:
                    x++;
                    break;
                case 180:
                    y++;
                    break;
                case 270:
                    x--;
                    break;
                default:
                    break;
            }

            // Ends as the index of the last entry written, one less than the entry count.
            uboundCaminhoPista = yUbound;
            // The walk closes when it steps back onto the start cell; with no start character,
            // colIni and rowIni stay 0 and iniDir keeps its previous value.
            yUbound++;

            // if from the end to the begin
            if (x == colIni && y == rowIni)
                fez = false;

            // if exced max I
            if (yUbound >= MAXCAMINHO)
            {
                PistaInvalida = true;
                fez = false;
            }
        }
    }

    /// <summary>
    /// Clones the prefab under objPista with the tag "peca-pista", which MostraPista uses to find
    /// and destroy the previous track; position and rotation are local to objPista, and scale is
    /// reset to 1.
    /// </summary>
    public static void CriaPecaPista(GameObject objPista, GameObject prefab, Vector3 pos, Quaternion rot)
    {
        GameObject objRes = Instantiate(prefab) as GameObject;
        objRes.tag = "peca-pista";
        objRes.transform.parent = objPista.transform;
        objRes.transform.localPosition = pos;
        objRes.transform.localRotation = rot;
        objRes.transform.localScale = new Vector3(1,1,1);
    }    
}

/// <summary>
/// One path entry: Angulo is the heading in degrees (-1 on an empty cell), Velocidade the speed
/// value for that cell, and Top and left its z and x in objPista's local space.
/// </summary>
public class PistaCaminhoPista
{
    public int Angulo;
    public int Velocidade;
    public int Top;
    public int left;
}
