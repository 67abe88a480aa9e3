using UnityEngine;

/// <summary>
/// On mouse release, calls PistaVoltasMenos on the network server player.
/// </summary>
public class network_pista_voltas_menos : MonoBehaviour {
	private void OnMouseUp() {
        NetworkPlayer.GetNetworkServerPlayer().PistaVoltasMenos();
    }

	void Update () {
		
	}
}
