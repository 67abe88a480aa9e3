/*
 * Clicking this object or pressing Escape calls PistaStop on the local network player.
 */
using UnityEngine;

public class NetworkSair : MonoBehaviour
{
    void OnMouseUp() 
    {
        NetworkPlayer
            .GetNetworkLocalPlayer()
            .PistaStop();
    }

    void Update()
    {
        if (Util.KeyPressed(KeyCode.Escape))
            OnMouseUp();

    }
}
