/*
 * Times a race that ends on the sixth checkpoint crossing. Awake starts the on-screen countdown,
 * and once the first crossing sets lap, Update shows the time since the level loaded minus a
 * four-second offset. Each crossing while cp1 is active advances i and stores the shown time. On
 * the sixth crossing the lap and total times appear, the best time is checked against PlayerPrefs
 * for this level, and EndRace reloads level 0.
 */
using UnityEngine;
using System.Collections;

public class timer : MonoBehaviour
{


    private bool lap;
    private int min;
    private int sec;
    private int fraction;
    private static float timecount;
    private static float score;
    private static float highestScore;
    /// <summary>
    /// Starting at -2 means the first crossing only starts the clock (i becomes -1), and crossings
    /// two to six fill laps[0] to laps[4].
    /// </summary>
    public  int i = -2;
    private float starttime;
    public GUIText timeCounter;
    public GUIText start;
    public GUIText lap1;
    public GUIText lap2;
    public GUIText lap3;
    public GUIText lap4;
    public GUIText lap5;
    public GUIText totalt;
    public GUIText bestt;
    public string[] laps = new string[5];
    private bool ready;
    public GameObject cp1;
    public GameObject cp2;
    public GameObject truck;

    private bool showAd;

    void Awake()
    {
        lap = false;
        StartCoroutine(StartCountDown());
        timecount = 0;
        timeCounter.text = string.Format("{0:00}:{1:00}:{2:00}", min, sec, fraction);
    }

    void Start()
    {
        timecount = 0;
        i = -2;
        // The countdown shows GO after four one-second waits, so subtracting 4 makes the clock
        // read roughly zero at GO.
        starttime = 4;
    }

     IEnumerator StartCountDown()
    {
         yield return new WaitForSeconds(1f);
         start.text = "3";
         Time.timeScale = 1;
         yield return new WaitForSeconds(1f);
         print("start" + start.text);
         start.text = "2";
         yield return new WaitForSeconds(1f);
         start.text = "1";
         yield return new WaitForSeconds(1f);
         start.text = "GO!";
         yield return new WaitForSeconds(1f);
         Destroy(start);           
    }

    void Update()
    {
            
        if (lap)
        {
            timecount = Time.timeSinceLevelLoad - starttime;
            min = (int)(timecount / 60);
            sec = (int)(timecount % 60);
		    // Example: timecount 75.37 gives min 1, sec 15 and fraction 3 (tenths), shown as
		    // "01:15:03".
		    fraction = (int) (timecount*10 % 10);
		    timeCounter.text = string.Format("{0:00}:{1:00}:{2:00}", min, sec, fraction);
    	}
	}

	    
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "checkpoint" && cp1.active)
        {
            i++;
            lap = true;
            
            // This skips the first crossing, where i is -1.
            if (i >= 0 && i < laps.Length)
                laps[i] = timeCounter.text;

            if (i == 4)
            {
                cp2.active = true;
                lap1.active = true;
                lap2.active = true;
                lap3.active = true;
                lap4.active = true;
                lap5.active = true;
                totalt.active = true;
                bestt.active = true;
                lap1.text = laps[0];
                lap2.text = laps[1];
                lap3.text = laps[2];
                lap4.text = laps[3];
                lap5.text = laps[4];
                totalt.text = laps[4];
                
                // score is the lower of this finish time and the stored best, so bestt shows the
                // best time including this race.
                score = UpdateScore(timecount);

                print(score);
                min = (int)(score / 60);
                sec = (int)(score % 60);
                fraction = (int)(score * 10 % 10);
                bestt.text = string.Format("{0:00}:{1:00}:{2:00}", min, sec, fraction);
                StartCoroutine(EndRace());
            }
            
         }
    
    }

    static float UpdateScore(float currentScore)
    {
        // A zero best becomes 700, used as the default when this level has no saved entry.
        if (highestScore == 0)
        {
            //Default high score
            highestScore = 700;
        }

        //Loads the high score
        highestScore = PlayerPrefs.GetFloat(Application.loadedLevelName, highestScore);

        // Lower times are better, and a time equal to the stored best is not saved again.
        if (currentScore >= highestScore)
        {
            //The current score is not better, so don't update the high score.
            return highestScore;
        }
        else
        {
            //We have a new high score! Update the high score.
            PlayerPrefs.SetFloat(Application.loadedLevelName, currentScore);
            Debug.Log("Congratulation! You just beaten the previous high score of: " + highestScore + " with a score of: " + currentScore + " in the level: " + Application.loadedLevelName + "!!!");

            return currentScore;
        }
    }

    IEnumerator EndRace()
    {
        
        // Two seconds after the finish the truck is hidden, and 30 seconds later level 0 is
        // loaded.
        if (cp2.active)
        {
            yield return new WaitForSeconds(2);
            truck.active = false;
            yield return new WaitForSeconds(30);
            Application.LoadLevel(0);
        }
    }
             
}
