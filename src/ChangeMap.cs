using UnityEngine;

/// <summary>
/// Cycles the minimap's views: one shown, the others hidden, wrapping round after the last.
/// </summary>
public class ChangeMap : MonoBehaviour
{
    public GameObject[] mapas;
    private int mapaAtual;

    public void NextMap()
    {
        mapaAtual = (mapaAtual + 1) % mapas.Length;
        for (int i = 0; i < mapas.Length; i++)
        {
            mapas[i].SetActive(i == mapaAtual);
        }
    }
}
