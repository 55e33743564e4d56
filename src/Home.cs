using UnityEngine;

/// <summary>
/// Home scene script with no behaviour; navigation is handled by Button.
/// </summary>
public class Home : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
