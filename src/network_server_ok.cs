using UnityEngine;

/// <summary>
/// On mouse release, calls PlayerOk on the local network player.
/// </summary>
public class network_server_ok : MonoBehaviour {
	private void OnMouseUp() {
        NetworkPlayer.GetNetworkLocalPlayer().PlayerOk();
    }

	void Update () {
		
	}
}
