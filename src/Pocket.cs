using UnityEngine;

public class Pocket : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}

    /// <summary>
    /// Anything entering the pocket trigger is destroyed and counted as one ball removed, so only
    /// balls should reach it.
    /// </summary>
    public virtual void OnTriggerEnter (Collider col) {
        Object.Destroy(col.gameObject);
        GameController.in_pocket--;
    }
}
