using UnityEngine;
using UnityEngine.UI;

public class NetworkHelp : MonoBehaviour {

    /// <summary>
    /// Clicking does nothing here.
    /// </summary>
    private void OnMouseUp()
    {

    }

    // Update is called once per frame
    void Update () {
		
	}
}
