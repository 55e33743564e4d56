/*
 * Fills the labels ScoreNum1 to ScoreNum5 from the HighScores list that GameOver saves, best score
 * first.
 */
using UnityEngine;

public class HighScore : MonoBehaviour {

	public void Start () {
        int highScoreSize=5;    // Size of Highscore
        // Load Highscore from PlayerPrefs
        UnityScript.Lang.Array newArray = new UnityScript.Lang.Array(highScoreSize);
        string key="HighScores";
        GameObject setscore;
        if (PlayerPrefs.HasKey (key)) {
            newArray = PlayerPrefs.GetString(key).Split('|');
        } else {
            for (int i=0; i<= highScoreSize -1; i++){
                newArray[i] = "99999999";   // 0000.00のとき、最も下のランキングにするため
            }
        }
        for (int i=1; i<=highScoreSize; i++){
            setscore = GameObject.Find("ScoreNum"+i);
            // Slots still holding the 99999999 sentinel keep their label's existing text; others
            // show the stored padded value with two decimals, so 00000072.30 shows as 72.30.
            if (!Equals(newArray[i-1], "99999999")){
                setscore.GetComponent<exSpriteFont>().text = string.Format("{0:0.00}" ,System.Convert.ToDouble(newArray[i-1]));       // Display Score Ranking
            }
        }
    }

    public void Update () {}
}
