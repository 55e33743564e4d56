/*
 * Runs one timed round: it spawns nine balls in a three-by-three grid, shows a three-second
 * countdown, then turns taps on balls into shots and keeps the elapsed time with pauses
 * subtracted. Static fields carry the round's state, so Ball reads timer_start to spin, Pocket
 * lowers in_pocket, and GameOver reads time and shot after this script loads that scene. Overlays
 * are hidden by moving them to x = 10000 and shown by moving them back to x = 0.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Prefab cloned nine times in Start; each clone needs an exSprite, and to be shot it needs the
    /// Ball tag, a rigidbody and a child named BallDirection.
    /// </summary>
    public GameObject ball;
    public static float time;                                   // Timer count
    public static float pause_time;                             // 停止した時間
    public static float pause_start_time;                       // 停止を押した時間
    public static int shot;                                     // Shot count
    public static int max_ball = 9;                             // First Numbers of balls
    public static int in_pocket;                                // Current Numbers of balls in pocket
    public static bool timer_start;                             // Judge start or not

    private GameObject timeGameObject;                          // Time Count
    private GameObject shotGameObject;                          // Shot Count
    private GameObject bgGameObject;                            // "Count Down Background"
    private GameObject countdownnumGameObject;                  // "Count Down Num ( 3,2,1 )"
    private GameObject pausedGameObject;                        // "Paused"

    private float start_time;                                   // Game Start Time to Count Timer

	/// <summary>
	/// Static fields keep their values across scene loads, so each one is reset here before a
	/// round, with in_pocket matching the nine balls Start spawns.
	/// </summary>
	void Awake () {
        // Initialization
        timeGameObject = GameObject.Find("Time");
        shotGameObject = GameObject.Find("Shot");
        countdownnumGameObject = GameObject.Find("CountDownNum");
        bgGameObject = GameObject.Find("CountDownBackground");
        pausedGameObject = GameObject.Find("Paused");

        // Hide Paused
        SetPositionX(pausedGameObject, 10000);
        time = 0;
        pause_time = 0;
        pause_start_time = 0;
        shot = 0;
        max_ball = 9;
        in_pocket = max_ball;
        timer_start = false;
    }

    void Start () {
        // Create Ball Prefab
        GameObject new_ball = null;
        // Rows sit at y = 70, -70 and -210 and columns at x = -120, 0 and 120; each ball gets its
        // own colour and a random starting angle, which also sets where its BallDirection child
        // points.
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(-120, 70, 0), Quaternion.identity);                    // 左上(白)
        new_ball.GetComponent<exSprite>().color = new Color(1, 1, 1, 1);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(0, 70, 0), Quaternion.identity);                        // 上段真ん中(赤)
        new_ball.GetComponent<exSprite>().color = new Color32(238, 68, 68, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(120, 70, 0), Quaternion.identity);                      // 右上(緑)
        new_ball.GetComponent<exSprite>().color = new Color32(102, 255, 102, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(-120, -70, 0), Quaternion.identity);                    // 左中段(黄)
        new_ball.GetComponent<exSprite>().color = new Color32(204, 204, 102, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(0, -70, 0), Quaternion.identity);                       // 中段真ん中(紫)
        new_ball.GetComponent<exSprite>().color = new Color32(204, 153, 255, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(120, -70, 0), Quaternion.identity);                     // 右中段(水色)
        new_ball.GetComponent<exSprite>().color = new Color32(102, 204, 255, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(-120, -210, 0), Quaternion.identity);                   // 左下段(オレンジ)
        new_ball.GetComponent<exSprite>().color = new Color32(255, 153, 51, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(0,-210,0),Quaternion.identity);                         // 下段真ん中(グレー)
        new_ball.GetComponent<exSprite>().color = new Color32(204, 204, 204, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        new_ball = (GameObject)Object.Instantiate(ball, new Vector3(120, -210, 0), Quaternion.identity);                    // 右下段(桃色)
        new_ball.GetComponent<exSprite>().color = new Color32(255, 102, 153, 255);
        new_ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));


        // Runs after the balls exist; until it finishes, timer_start stays false, so balls neither
        // spin nor respond to taps.
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Three one-second waits step the display from its initial value to 2 and then 1, then hide
    /// the countdown and its background and start the clock. Pausing needs timer_start, so the
    /// countdown cannot be paused.
    /// </summary>
    public virtual IEnumerator CountDown() {
        
        // Count Down Event   Before 3 Second
        
        // 2 Second
        yield return new WaitForSeconds(1); 
        countdownnumGameObject.GetComponent<exSpriteFont>().text = "2";
        
        // 1 Second
        yield return new WaitForSeconds(1); 
        countdownnumGameObject.GetComponent<exSpriteFont>().text = "1";
        
        // End CountDown Event
        yield return new WaitForSeconds(1); 
        SetPositionX(countdownnumGameObject, 10000);
        SetPositionX(bgGameObject, 10000);
        timer_start = true;
        start_time = Time.time;
    }

    void Update () {
        if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 10000)) {
                // Tapped Ball
				if ((hit.transform.gameObject.tag == "Ball") && timer_start){
					// The force direction comes from the offset of the ball's "BallDirection"
					// child from the ball, which turns with the ball. Every tap counts as one
					// shot.
					foreach (Transform tr in hit.transform) {
    					if (tr.gameObject.name == "BallDirection") {
    						// The push is 20 times the child's offset, so an offset of (0, 1, 0)
    						// gives a force of (0, 20, 0); the shot label is refreshed at once.
    						hit.rigidbody.AddForce((tr.position - hit.transform.position) * 20);
							shot++;
							shotGameObject.GetComponent<exSpriteFont>().text = shot.ToString();
						}
					}
				}
                // Tapped "Paused"
                if ( (hit.collider.gameObject.name == "pause_button") && timer_start) {
                    // Marks when the pause began so Resume can add the paused span to pause_time;
                    // clearing timer_start freezes the clock and ignores ball taps.
                    pause_start_time = Time.time;
                    timer_start = false;
                    // Display Paused
                    SetPositionX(bgGameObject, 0);
                    SetPositionX(pausedGameObject, 0);
                    Time.timeScale = 0f;
                }
                
                // Tapped "Button Resume"
                if ( "button_resume" == hit.collider.gameObject.name) {
                    // If Time.time read 12.0 at pause and 15.0 here, 3.0 is added to the total
                    // subtracted from the elapsed time.
                    pause_time += Time.time - pause_start_time;
                    timer_start = true;
                    // Hide Paused
                    SetPositionX(bgGameObject, 10000);
                    SetPositionX(pausedGameObject, 10000);
                    Time.timeScale = 1f;
                }
                
                // Tapped "Button Cancel"
                if ( "button_back" == hit.collider.gameObject.name) {
                    SetPositionX(bgGameObject, 10000);
                    SetPositionX(pausedGameObject, 10000);
                    Time.timeScale = 1f;
                    Application.LoadLevel("Home");
                }
            }
        }
        // Checked every frame; once Pocket has removed all nine balls, GameOver loads with time
        // and shot left at their last values.
        if ( in_pocket == 0){
            Application.LoadLevel("GameOver");
        } else if (timer_start) {
            // For example, start_time 3.0, Time.time 20.5 and pause_time 2.0 give 15.50 on screen.
            time = Time.time - start_time - pause_time;                   // Calculate Time
            timeGameObject.GetComponent<exSpriteFont>().text = string.Format("{0:0.00}" ,time);                // Display Time
        }
    }

    /// <summary>
    /// Changes only x and keeps y and z, which is how overlays are parked at 10000 and brought back
    /// at 0.
    /// </summary>
    private static void SetPositionX(GameObject target, float x) {
        Vector3 position = target.transform.position;
        position.x = x;
        target.transform.position = position;
    }
}
