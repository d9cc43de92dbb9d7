/*
 * Shows a scenario as a series of pages separated by '@', typing each page onto a UI Text one
 * character at a time with a click sound per character. start resets the counters, splits the text
 * and shows page 0. mainButton either finishes a page that is still being typed, moves to the next
 * page, or ends the scenario on the last page. displayCount is shared between the typing coroutine
 * and mainButton: nonzero means typing is in progress. scenarioStop clears the text, calls
 * home.updateAlert and scales this object to zero through home.scaleTo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class scenarioScript : MonoBehaviour {
	public string testScenarioName;

    public Text MainText;

    private int mainCount;
    private string[] firstArray;
    private string[] secondArray;
    private string mainText;
    private string novelName = "0";
    private int endCount;

    private publicAction act;

    private float textSpeed = 0.05f;

    private int characterNumber;
    private string setupText = string.Empty;

    public GameObject MainButton;

    private homeScript home;

    public bool buttonEnabled;

    private int textStopCount;
    private string[] textStopTextArray;
    private string[] textStopActionArray;

    private bool textStopLoadCheck;

    private Coroutine display;
    /// <summary>
    /// Number of characters typed so far on the current page. textDisplay and textEnd reset it to 0
    /// when the page is fully shown, and mainButton reads 0 as "ready to advance".
    /// </summary>
    private int displayCount;

    public AudioClip[] textSeClip;
    public AudioSource[] sePlayerArray;

    /// <summary>
    /// Index of the next AudioSource to use. It cycles 0 to 4, so each click starts on a different
    /// source from the one before it.
    /// </summary>
    private int seCount;

	void Start () {
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();
	}
	
    /// <summary>
    /// Counters are reset before loadNovel and mainUpdate run, so page 0 is read. buttonEnabled is
    /// turned back on here after scenarioStop has turned it off.
    /// </summary>
    public void start (string text) {
        mainCount = 0;
        textStopCount = 0;
        loadNovel(text);
        buttonEnabled = true;
        mainUpdate();
    }

    /// <summary>
    /// endCount is the index of the last page. For example, "A@B@C" gives three pages and endCount
    /// 2.
    /// </summary>
    private void loadNovel(string text = "a@a") {
        firstArray = text.Split('@');
        endCount = firstArray.Length -1;
    }

    public void mainButton() {
        if (!buttonEnabled) {
            return;
        }
        // For example, with two pages: the first press while page 0 is typing shows it whole; the
        // next press goes to page 1; a press on page 1 once it has finished calls scenarioStop.
        if (displayCount == 0){
            if (mainCount == endCount) {
                scenarioStop();
            } else {
                mainCount ++;
                mainUpdate();
            }
        } else {
            textEnd();
        }
    }

    private void mainUpdate () {
        mainText = firstArray[mainCount];
        MainText.text = string.Empty;
        textSetup();
    }

    public void scenarioStop(bool re = true) {
        buttonEnabled = false;
        // Stopping the coroutine first keeps it from writing characters back into the text after
        // it has been cleared.
        if (display != null) {
            StopCoroutine(display);
        }

        MainText.text = string.Empty;
        home.updateAlert();
        home.scaleTo (gameObject, 0f, 0f, 0f, null);
    }

    #region text
    //////////
    // text //
    //////////
    private void textSetup() {
        // Text with no '|' is typed as one page. Otherwise the segments alternate: even-indexed
        // segments are text and odd-indexed segments are actions. For example, "Hi|wait|there"
        // gives textStopTextArray ["Hi","there"] and textStopActionArray ["","wait"]; the leading
        // empty entry comes from the '|' that actionText starts with.
        int isSpecial = mainText.IndexOf("|");
        if (isSpecial == -1) {
            setupText = mainText;
            display = StartCoroutine(textDisplay(0));
        } else {
            string[] sts = mainText.Split('|');
            string textText = string.Empty;
            string actionText = "|";
            setupText = string.Empty;
            for (int i = 0; i < sts.Length; i ++) {
                if (i % 2 == 0) {
                    textText = textText + sts[i] + "|";
                } else {
                    actionText = actionText + sts[i] + "|";
                }
            }

            textStopTextArray = textText.Substring(0, textText.Length-1).Split('|');
            textStopActionArray = actionText.Substring(0, actionText.Length-1).Split('|');
        }
        textStopLoadCheck = false;
    }

    private void textEnd() {
        StopCoroutine(display);
        // Shows the whole page at once and zeroes displayCount, so the next mainButton press
        // advances instead of skipping.
        MainText.text = this.setupText;
        displayCount = 0;
    }

    /// <summary>
    /// For setupText "abc", the loop runs with displayCount 0 to 3, showing "", "a", "ab" and
    /// "abc". That is four ticks, each followed by one click and a wait of textSpeed seconds.
    /// </summary>
    private IEnumerator textDisplay(int startNumber) {
        displayCount = startNumber;
        WaitForSeconds wait = new WaitForSeconds(textSpeed);
        // A textSpeed of zero or less skips the typing and shows the page immediately.
        if (textSpeed > 0) {
            MainText.text = setupText.Substring(0, startNumber);
            while (displayCount <= setupText.Length) {
                MainText.text = setupText.Substring(0, displayCount);
                displayCount ++;
                textSe();
                yield return wait;
            }

            MainText.text = setupText.Substring(0, setupText.Length);
            displayCount = 0;
        } else {
            MainText.text = setupText.Substring(0, setupText.Length);
            displayCount = 0;
        }
    }
    #endregion

    #region SE
    ////////
    // SE //
    ////////
    private void textSe () {
        sePlayerArray[seCount].clip = textSeClip[Random.Range(0, 10)];
        sePlayerArray[seCount].Play();
        seCount ++;
        // Wraps the index at five, so sePlayerArray is expected to hold at least five sources.
        if (seCount == 5) seCount = 0;
    }
    #endregion
}
