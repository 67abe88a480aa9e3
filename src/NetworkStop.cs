/*
 * Clicking this object stops the client, host and server on the scene object named NetworkManager,
 * in that order; Update does nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkStop : MonoBehaviour {

    void OnMouseUp() 
    {
        stopNetwork();
    }

	void Update ()  { }

    private void stopNetwork()
    {
        GameObject net = GameObject.Find ("NetworkManager");
        NetworkManager netManager = net.GetComponent<NetworkManager> ();
        
        netManager.StopClient ();
        netManager.StopHost ();
        netManager.StopServer ();
    }
}
