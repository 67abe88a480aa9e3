using UnityEngine;

public class network_pista_anterior : MonoBehaviour {

    /// <summary>
    /// Needs a collider on this object. A click asks the server player to load the previous track.
    /// </summary>
    void OnMouseUp () {
		NetworkPlayer.GetNetworkServerPlayer().PistaAnterior();
	}

    // Update is called once per frame
    void Update () {
		
	}
}
