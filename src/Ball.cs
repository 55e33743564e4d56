using UnityEngine;

/// <summary>
/// Spins while the round timer runs, so it stops during the countdown and pause.
/// </summary>
public class Ball : MonoBehaviour {

    public int speed = 1;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        if (GameController.timer_start) {
            // The speed value is in degrees per second, because it is scaled by frame time.
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed));
        }
    }
}
