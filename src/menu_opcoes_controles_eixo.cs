/*
 * This is the tilt-control options screen. Each option's checkmark is a renderer, and whether it
 * is enabled is the current choice. Start loads the saved axis and inversion from PlayerPrefs.
 * Clicks are found by raycast and change the checkmarks. OK or Return saves them back and loads
 * the scene named in level.
 */
using UnityEngine;

public class menu_opcoes_controles_eixo : MonoBehaviour
{

	public GameObject opcao_eixo_x;
	public GameObject opcao_eixo_y;
	public GameObject opcao_eixo_z;
	public GameObject opcao_inverter;
	public GameObject opcao_quadrado_x;
	public GameObject opcao_quadrado_y;
	public GameObject opcao_quadrado_z;
	public GameObject botao_ok;
	public string level;

	void Start ()
	{
		lePreferencias();
	}

	void lePreferencias(){
		// Without a saved axis, the x option is checked, matching how LePreferenciaEixo falls back
		// to x.
		desmarcaTodos();
		
		if(PlayerPrefs.GetString("rotacao_eixo") == "y"){
			opcao_eixo_y.GetComponent<Renderer>().enabled = true;
		} else if(PlayerPrefs.GetString("rotacao_eixo") == "z"){
			opcao_eixo_z.GetComponent<Renderer>().enabled = true;
		} else {
			opcao_eixo_x.GetComponent<Renderer>().enabled = true;
		}
		
		if(PlayerPrefs.GetInt("rotacao_inverter") > 0){
			opcao_inverter.GetComponent<Renderer>().enabled = true;
		} else {
			opcao_inverter.GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// The axes are checked in the order y, z, x, so x wins if several are enabled. Normally only
	/// one is, because each click on an axis clears the others first.
	/// </summary>
	void gravaPreferencias(){
		//eixo
		if(opcao_eixo_y.GetComponent<Renderer>().enabled){
			PlayerPrefs.SetString("rotacao_eixo","y");
		}
		if(opcao_eixo_z.GetComponent<Renderer>().enabled){
			PlayerPrefs.SetString("rotacao_eixo","z");
		}
		if(opcao_eixo_x.GetComponent<Renderer>().enabled){
			PlayerPrefs.SetString("rotacao_eixo","x");
		}
		
		//inverter
		if(opcao_inverter.GetComponent<Renderer>().enabled){
			PlayerPrefs.SetInt("rotacao_inverter",1);
		} else {
			PlayerPrefs.SetInt("rotacao_inverter",0);
		}
		
	}
	
	void Update (){

		// Each bar previews live tilt as 0.9 + 0.9 × value. For example, an acceleration of 0.5
		// moves a bar to 1.35, with the sign flipped when inversion is checked.
		int direcao = opcao_inverter.GetComponent<Renderer>().enabled?-1:1;
		
		Util.SetPositionX(opcao_quadrado_x.transform, 0.9f + 0.9f * (Input.acceleration.x * direcao));
		Util.SetPositionX(opcao_quadrado_y.transform, 0.9f + 0.9f * (Input.acceleration.y * direcao));
		Util.SetPositionX(opcao_quadrado_z.transform, 0.9f + 0.9f * (Input.acceleration.z * direcao));

		//fecha menu
		if (Util.KeyPressed(KeyCode.Return)){
					clickOk();
		}
		
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
              RaycastHit hit;
              if (Physics.Raycast(ray, out hit)) {
				if(hit.collider.Equals(opcao_eixo_x.GetComponent<Collider>())){
					desmarcaTodos();
					opcao_eixo_x.GetComponent<Renderer>().enabled = true;
				}
				if(hit.collider.Equals(opcao_eixo_y.GetComponent<Collider>())){
					desmarcaTodos();
					opcao_eixo_y.GetComponent<Renderer>().enabled = true;
				}
				if(hit.collider.Equals(opcao_eixo_z.GetComponent<Collider>())){
					desmarcaTodos();
					opcao_eixo_z.GetComponent<Renderer>().enabled = true;
				}
				if(hit.collider.Equals(opcao_inverter.GetComponent<Collider>())){
					opcao_inverter.GetComponent<Renderer>().enabled = !opcao_inverter.GetComponent<Renderer>().enabled;
				}
				if(hit.collider.Equals(botao_ok.GetComponent<Collider>())){
					clickOk();
				}
			}
		}
	}
	
	void clickOk(){
		gravaPreferencias();
		menu_goto_cene.go(level);
	}
	
	void desmarcaTodos(){
		opcao_eixo_x.GetComponent<Renderer>().enabled = false;
		opcao_eixo_y.GetComponent<Renderer>().enabled = false;
		opcao_eixo_z.GetComponent<Renderer>().enabled = false;
	}
	
	void OnMouseUp () {
	}
}
