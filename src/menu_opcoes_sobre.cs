using UnityEngine;

public class menu_opcoes_sobre : MonoBehaviour {
	
	public GameObject versao;

	void Start () {
		// Concatenating with an empty string turns the version value into text.
		versao.GetComponent<TextMesh>().text = "" + _versao.versao;
	}
	
}
