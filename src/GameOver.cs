/*
 * Shows the finished round's result and records it in a five-entry high-score list stored in
 * PlayerPrefs under HighScores. Start scores the round from GameController's static time and shot,
 * saves the score, then reads the list back to find its rank. A ranked score turns the sum text
 * red and reveals the new and newNum labels with an ordinal.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
    
    private GameObject newGameObject;
    private GameObject newNumGameObject;

    public void Awake () {
        newGameObject = GameObject.Find("new");
        newNumGameObject = GameObject.Find("newNum");
        newGameObject.active = false;
        newNumGameObject.active = false;
    }

    public void Start () {
        // TimerとShotCountを取得
        float timer = GameController.time;
        int shot = GameController.shot;
        // Lower is better: 42.30 seconds with 6 shots gives 42.30 + 30 = 72.30.
        float sum = timer + ( shot * 5 );
		GameObject.Find("time").GetComponent<exSpriteFont>().text = string.Format("{0:0.00}",timer);
		GameObject.Find("shot").GetComponent<exSpriteFont>().text = shot.ToString();
        GameObject.Find("siki").GetComponent<exSpriteFont>().text = string.Format("{0:0.00}",timer)+" + "+shot+" x 5";
        GameObject.Find("sum").GetComponent<exSpriteFont>().text = string.Format("{0:0.00}",sum);
        
        // Saving must come first, because CheckNewRanking reads the updated list back from
        // PlayerPrefs to find the new entry.
        SaveHighScore(sum.ToString(),5);       // HighScoreを更新
        CheckNewRanking(sum.ToString(),5);       // NewRankingを更新
    }

    public virtual void Update () {}
    
    /// <summary>
    /// With no saved list, every slot holds 99999999 so any real score sorts ahead of it. The new
    /// score is zero-padded to eight integer digits, so 72.3 becomes 00000072.30 and the text sort
    /// orders entries like numbers for scores under 100000000. After appending and sorting there
    /// are six entries, and removing index highScoreSize drops the largest.
    /// </summary>
    public virtual void SaveHighScore(string new_score, int highScoreSize){
        UnityScript.Lang.Array newArray = new UnityScript.Lang.Array(highScoreSize);  // Get new Array "HighScore"
        string key="HighScores";
        if (PlayerPrefs.HasKey (key)) {            // Ready connected to PlayerPrefs
            newArray = PlayerPrefs.GetString(key).Split('|');
        } else {
            for (int i=0; i<= highScoreSize -1; i++){
                newArray[i] = "99999999";          // 0000.00のとき、最も下のランキングにするため
            }
        }
        string new_show = string.Format("{0:00000000.00}",float.Parse(new_score));       // "newArray"に加えるデータを、整形
        newArray.Add(new_show);                    // Assign Element to new Array
        newArray.sort();                           // Sort Array "HighScore"
        newArray.RemoveAt(highScoreSize);          // Delete Array for Ranking "NewRanking"
        PlayerPrefs.SetString(key,newArray.join("|"));
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Both values are reformatted to two decimals before comparing, so 72.3 and 00000072.30 both
    /// read 72.30. The loop never stops early, so equal saved scores leave the last matching rank
    /// on screen.
    /// </summary>
    public virtual void CheckNewRanking(string new_score, int highScoreSize){
        string str_newScore = string.Format("{0:0.00}",System.Convert.ToDouble(new_score));
        UnityScript.Lang.Array newArray = new UnityScript.Lang.Array(highScoreSize);  // Get new Array "HighScore"
        string key="HighScores";
        if (PlayerPrefs.HasKey (key)) {       // Ready connected to PlayerPrefs
            newArray = PlayerPrefs.GetString(key).Split('|');
        } else {
            for (int j=0; j<= highScoreSize -1; j++){
                newArray[j] = "99999999";          // 0000.00のとき、最も下のランキングにするため
            }
        }
        for (int i=1; i<=highScoreSize; i++){
            string str_rankScore = string.Format("{0:0.00}",System.Convert.ToDouble(newArray[i-1]));
            if (str_rankScore == str_newScore){
                GameObject st_sum = GameObject.Find("sum");
                st_sum.GetComponent<exSpriteFont>().topColor=new Color(1.0f ,0.0f ,0.0f ,1.0f);
                st_sum.GetComponent<exSpriteFont>().botColor=new Color(1.0f ,0.0f ,0.0f ,1.0f);
                newGameObject.active = true;
                newNumGameObject.active = true;
                // Ranks 1 to 3 get st, nd and rd; ranks 4 and 5 get th.
                if (i == 1) {
                    newNumGameObject.GetComponent<exSpriteFont>().text = i+"st";
                } else if (i == 2) {
                    newNumGameObject.GetComponent<exSpriteFont>().text = i+"nd";
                } else if (i == 3) {
                    newNumGameObject.GetComponent<exSpriteFont>().text = i+"rd";
                } else {
                    newNumGameObject.GetComponent<exSpriteFont>().text = i+"th";
                }
            }
        }
    }
}
