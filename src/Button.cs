/*
 * Maps a click or tap on a named menu object to a scene change, checking once per frame by
 * raycasting from the main camera.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10000)) {
				string name = hit.collider.gameObject.name;
				// Names not listed here, including button_worldranking, do nothing; start and
				// retry both load the Game scene.
				if(name == "button_start")			Application.LoadLevel("Game");
				else if(name == "button_ranking")	Application.LoadLevel("Ranking");
				else if(name == "button_back")		Application.LoadLevel("Home");
				else if(name == "button_retry")		Application.LoadLevel("Game");
				else if(name == "button_moregames")	Application.OpenURL("market://search?q=pub:Selnodor");
				else if(name == "button_worldranking"){}
            }
        }
	}
}
