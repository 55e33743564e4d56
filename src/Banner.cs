using UnityEngine;

public class Banner : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Empty hook for subclasses to override.
	/// </summary>
	public virtual void ShowBanner () {
	
	}
}
