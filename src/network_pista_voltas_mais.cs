/*
 * On mouse release, calls PistaVoltasMais on the network server player.
 */
using UnityEngine;

public class network_pista_voltas_mais : MonoBehaviour {
	private void OnMouseUp() {
        NetworkPlayer.GetNetworkServerPlayer().PistaVoltasMais();
    }

	void Update () {
		
	}
}
