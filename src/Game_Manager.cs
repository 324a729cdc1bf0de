/*
 * Runs the title and pause screens: Space unpauses and, after 0.3 seconds, hides the menu objects
 * and sets startGame, which PlayerScript waits for; Escape during play shows them again and
 * freezes time.
 */
using UnityEngine;

public class Game_Manager : MonoBehaviour
{
    public GameObject IU;
    public GameObject quitButton;
    public GameObject press__ToEnter;
    
    public bool titleScreen;
    public float timeBTWEnter;
    public bool startGame;
    Animator startAnim;

    public GameObject myPlayerScript;
    PlayerScript playerScript;

    void Start()
    {
        startAnim= press__ToEnter.GetComponent<Animator>();

        titleScreen=true;


        playerScript=myPlayerScript.GetComponent<PlayerScript>();
        
    }


    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            titleScreen=false;
            startAnim.SetBool("pressed",true);

            // Time has to run again before the delay below can count, because deltaTime is zero
            // while timeScale is 0.
            Time.timeScale=1;
        }


        if(titleScreen==false)
        {
            timeBTWEnter += Time.deltaTime;
        }
        
        

        if(timeBTWEnter >= 0.3f)
        {
            IU.SetActive(false);
            press__ToEnter.SetActive(false);
            // Setting titleScreen back to true stops the timer, so this block runs once per press.
            titleScreen=true;
            startGame =true;
            timeBTWEnter=0;
            quitButton.SetActive(false);
        }




        if(IU.activeSelf==false)
        {

            if(Input.GetKeyDown(KeyCode.Escape))
            {
                IU.SetActive(true);                
                press__ToEnter.SetActive(true);
                startGame=false;
                Time.timeScale=0;
                quitButton.SetActive(true);
            }

        }
    }
}
