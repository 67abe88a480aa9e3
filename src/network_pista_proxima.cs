using UnityEngine;

public class network_pista_proxima : MonoBehaviour {

    /// <summary>
    /// Needs a collider on this object. A click asks the server player to load the next track.
    /// </summary>
    void OnMouseUp () {
		NetworkPlayer.GetNetworkServerPlayer().PistaProxima();
	}

    // Update is called once per frame
    void Update () {
		
	}
}
