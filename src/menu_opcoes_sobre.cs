/*
 * Shows the text from _versao on a TextMesh at start.
 */
using UnityEngine;

public class menu_opcoes_sobre : MonoBehaviour {
	
	public GameObject versao;

	void Start () {
		versao.GetComponent<TextMesh>().text = _versao.versao;
	}
	
}
