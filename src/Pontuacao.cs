/*
 * Holds one car's race score, total, time and related car components.
 */
using System;
using UnityEngine;

public class Pontuacao : MonoBehaviour
{
    public int pontos;
    public int total;
    public TimeSpan tempo;
    public GameObject carro;
    public NetworkPlayer networkPlayer;
    public MoveCar moveCar;
}
