/*
 * Shows a message box that types its sentences letter by letter, or all at once when the text
 * setting isn't Default. The box grows in from zero scale and shrinks away when closed. Clicks
 * finish the current sentence and then advance; a sentence can also wait for ProgressTutorial and
 * can point arrows at tagged objects. Non-interactive messages get one random line and close after
 * destroyDelay seconds. Closing can load a level, switch music, start a countdown or show a
 * controls image, then asks the TutorialController to check for further tutorials.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialMessage : MonoBehaviour
{
    public Text convoBox;

    public List<string> textSentences = new List<string>();

    /// <summary>
    /// Per sentence, one tag or several joined with '+'; objects with those tags get arrows, and an
    /// empty entry means none.
    /// </summary>
    public List<string> gameObjectToHighlight = new List<string>();
    /// <summary>
    /// Per sentence, a tag: while an object with it exists, clicks cannot advance that sentence,
    /// and ProgressTutorial with the same string moves on.
    /// </summary>
    public List<string> stopIfObjectExists = new List<string>();

    /// <summary>
    /// currentSentence equal to textSentences.Count means every sentence has passed; currentLetter
    /// above the sentence length means the sentence is fully shown.
    /// </summary>
    private int currentSentence = 0;
    private int currentLetter = 0;

    public float messageTime;

    private GameObject arrow;

    public bool isUiTutorial;

    public GameObject countdown;
    public List<string> arrowsToKeep = new List<string>();

    public bool loadLevelWhenFinished;
    public string levelToLoadName;
    GameObject menu;

    bool isInstant = false;

    Vector2 startSize;
    Vector2 endSize;
    float timeTakenDuringLerp = 0.3f;
    bool isLerping = false;
    float timeStartedLerp;
    RectTransform tutorialRect;

    public bool isNotInteractableMessage;
    /// <summary>
    /// Seconds before a non-interactive message closes itself; 0 becomes 7 at Start.
    /// </summary>
    public float destroyDelay;

    bool canProgressText = true;
    public string messageType;
    public bool showControlsAfter;
    public GameObject controlsImage;

    //tutorial types
    bool isOnWay = false;
    bool isBossArrived = false;
    bool isNormal = false;
    bool isBossMessage = false;
    int bossMessageNumber;
    Text skipText;
    /// <summary>
    /// Set once closing starts, it blocks further clicks, the E shortcut and ProgressTutorial.
    /// </summary>
    bool hasDestroyed = false;
    
    bool isBeamMessage;

    void Start()
    {
        // Typing speed is fixed here at one letter every 0.03 seconds, whatever the Inspector
        // holds.
        messageTime = 0.03f;

        // Resets the saved countdown value when this message leads to either of these scenes.
        if (levelToLoadName.Equals("Victory Part 2") || levelToLoadName.Equals("Failure 2"))
        {
            PlayerPrefs.SetInt("countdown", 0);
        }

        if (destroyDelay == 0)
        {
            destroyDelay = 7;
        }

        if (isNotInteractableMessage)
        {
            // isBossMessage and the escape flags come from SetBossMessage and SetTutorialType, so
            // those must be called before Start runs for the right line to be picked.
            if (isBossMessage)
            {
                textSentences.Add(GetRandomMessage("boss"));

                Image image = transform.GetChild(0).GetComponent<Image>();
                image.sprite = Resources.Load("Art/UI/BossBeaten", typeof(Sprite)) as Sprite;
            }
            else
            {
                textSentences.Add(GetRandomMessage("escape"));
            }

            // Non-interactive messages close on this timer, since clicks never advance them.
            Invoke("DestroyTutorial", destroyDelay);
        }
        // Any message still without sentences gets one random line of messageType.
        if (textSentences.Count == 0)
        {
            textSentences.Add(GetRandomMessage(messageType));
        }
        canProgressText = true;
        // Clicks are ignored while this first child of Menu Holder is active.
        menu = GameObject.Find("Menu Holder").transform.GetChild(0).gameObject;
        arrow = Resources.Load("Prefabs/UI/Tooltips/UI Arrow", typeof(GameObject)) as GameObject;
        CheckIfHighlightObject();
        GetTextDisplayType();
        // Instant mode writes the whole first sentence at once; otherwise typing and its sound
        // start after one letter delay.
        if (isInstant)
        {
            print("is instant");
            AddNextLetter();
        }
        else
        {
            Invoke("AddNextLetter", messageTime);
            GetComponent<AudioSource>().Play();
        }
        tutorialRect = GetComponent<RectTransform>();

        // Starts at zero scale so ShowTutorial grows it to full size.
        transform.localScale = new Vector3(0, 0, 0);
        ShowTutorial(new Vector2(0, 0), new Vector3(1, 1, 1));

        // When a skip hint exists, it pulses for as long as this message lives, and its presence
        // enables the E shortcut in Update.
        if (GameObject.Find("Skip"))
        {
            skipText = GameObject.Find("Skip").GetComponent<Text>();
            skipText.enabled = true;
            HideSkip();
        }

        // Removes any earlier message still on screen so only this one remains.
        GameObject[] pastTutorials = GameObject.FindGameObjectsWithTag("Conversation");
        foreach (GameObject convo in pastTutorials)
        {
            //dont delete current convo
            if (convo != gameObject)
            {
                Destroy(convo);
            }
        }
    }

    /// <summary>
    /// ShowSkip and HideSkip each fade the hint over one second and schedule the other, alternating
    /// between white and 20% alpha; an existing color tween is removed first.
    /// </summary>
    private void ShowSkip()
    {
        if (GetComponent<iTween>() && GetComponent<iTween>().method == "color")
        {
            Destroy(GetComponent<iTween>());
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", skipText.color, "to", Color.white, "time", 1f,
                "onupdate", "OnTextColourUpdated"));

        Invoke("HideSkip", 1f);
    }

    private void HideSkip()
    {
        if (GetComponent<iTween>() && GetComponent<iTween>().method == "color")
        {
            Destroy(GetComponent<iTween>());
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", skipText.color, "to", new Color(1, 1, 1, 0.2f), "time", 1f,
                "onupdate", "OnTextColourUpdated"));

        Invoke("ShowSkip", 1f);
    }

    private void OnTextColourUpdated(Color temp)
    {
        skipText.color = temp;
    }
    /// <summary>
    /// Tweens localScale from its current value to end over 0.5 seconds with ease in-out, applying
    /// each step through ScaleMessage.
    /// </summary>
    private void ShowTutorial(Vector2 start, Vector3 end)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", transform.localScale, "to",
            end, "time", .5f,
                    "onupdate", "ScaleMessage", "easetype", iTween.EaseType.easeInOutQuart));
    }

    void ScaleMessage(Vector3 tempScale)
    {
        transform.localScale = tempScale;
    }

    /// <summary>
    /// Re-read on each click, so a settings change applies to later sentences of an open message.
    /// </summary>
    private void GetTextDisplayType()
    {
        string typeOfText = PlayerPrefs.GetString("text");
        if (typeOfText == "Default") { isInstant = false; }
        else { isInstant = true; }
    }

    /// <summary>
    /// Shows the first currentLetter characters and schedules itself again: for "Hi" the box shows
    /// empty, then H, then Hi, and stops once currentLetter reaches 3. In instant mode it recurses
    /// without delay, so the whole sentence appears in one call.
    /// </summary>
    private void AddNextLetter()
    {
        // Stops once every sentence has passed, which covers calls made right after the last
        // advance.
        if (currentSentence == textSentences.Count)
        {
            GetComponent<AudioSource>().Stop();
            return;
        }
        if (currentLetter > textSentences[currentSentence].Length)
        {
            GetComponent<AudioSource>().Stop();
            return;
        }
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }
        convoBox.text = textSentences[currentSentence].Substring(0, currentLetter);
        currentLetter++;
        if (isInstant)
        {
            AddNextLetter();
        }
        else
        {
            Invoke("AddNextLetter", messageTime);
        }
    }

    private void Update()
    {
        // Clicks while the closed message shrinks away are ignored.
        if (Input.GetMouseButtonDown(0) && !menu.activeSelf && !hasDestroyed)
        {
            // The stop check runs before advancing, so a held sentence ignores the click.
            GetTextDisplayType();
            CheckIfStopTutorial();
            if (canProgressText)
            {
                SetTextUp();
            }
        }

        // E closes the message at once, but only where a skip hint was found at Start.
        if (skipText && (Input.GetKey(KeyCode.E) && !hasDestroyed))
        {
            hasDestroyed = true;
            DestroyTutorial();
        }
    }

    /// <summary>
    /// A click first completes a sentence still typing, and only a later click moves on; once the
    /// last sentence has passed, an interactive message closes.
    /// </summary>
    void SetTextUp()
    {
        if (currentSentence == textSentences.Count && !isNotInteractableMessage)
        {
            DestroyTutorial();
            return;
        }
        if (currentSentence != textSentences.Count)
        {
            if (currentLetter < textSentences[currentSentence].Length)
            {
                convoBox.text = textSentences[currentSentence];
                // Set one past the length so the pending AddNextLetter returns instead of retyping
                // the full text.
                currentLetter = textSentences[currentSentence].Length + 1;
                return;
            }
        }

        // Non-interactive messages never advance and wait for their timer.
        if (isNotInteractableMessage)
        {
            return;
        }

        currentSentence++;
        currentLetter = 0;
        convoBox.text = string.Empty;
        // After closing, the two calls below still run, but with currentSentence at Count they add
        // no arrows and type nothing.
        if (currentSentence == textSentences.Count)
        {
            DestroyTutorial();
        }
        CheckIfHighlightObject();
        AddNextLetter();
    }

    public void CheckIfStopTutorial()
    {
        // A message without stop tags, such as one whose line is picked at Start, never stops.
        if (currentSentence < stopIfObjectExists.Count && stopIfObjectExists[currentSentence] != string.Empty &&
            GameObject.FindGameObjectWithTag(stopIfObjectExists[currentSentence]))
        {
            // Clicks stay blocked until ProgressTutorial, or a later check finds the object gone.
            canProgressText = false;
        }
        else { canProgressText = true; }
    }

    public void ProgressTutorial(string currentStoppingPoint)
    {
        // Advances only when the caller's stopping point matches the current sentence's stop tag.
        // A closed message ignores it, as it ignores clicks.
        if (!hasDestroyed && stopIfObjectExists[currentSentence] == currentStoppingPoint)
        {
            canProgressText = true;
            currentSentence++;
            currentLetter = 0;
            convoBox.text = string.Empty;
            // As after a click, the message closes once the last sentence has passed.
            if (currentSentence == textSentences.Count)
            {
                DestroyTutorial();
            }
            CheckIfHighlightObject();
            // A sentence still typing stops, so only the next one types.
            CancelInvoke("AddNextLetter");
            AddNextLetter();
        }
    }

    /// <summary>
    /// Splits the current highlight entry on '+': "Player+Enemy" gives Player and Enemy, and "A+"
    /// gives A and an empty tag. An entry without '+' is returned as a single tag.
    /// </summary>
    List<string> GetTags()
    {
        List<string> tags = new List<string>();
        int increment = 1;
        string word = string.Empty;
        if (gameObjectToHighlight[currentSentence].Contains("+"))
        {
            for (int i = 0; i < gameObjectToHighlight[currentSentence].Length; i++)
            {
                if (gameObjectToHighlight[currentSentence].Substring(i, increment) == "+")
                {
                    tags.Add(word);
                    word = string.Empty;
                }
                else
                {
                    if (increment < gameObjectToHighlight[currentSentence].Length)
                    {
                        word += gameObjectToHighlight[currentSentence].Substring(i, increment);
                    }
                }
            }
            tags.Add(word);
            word = string.Empty;
        }
        else
        {
            tags.Add(gameObjectToHighlight[currentSentence]);
        }

        return tags;
    }

    private void CheckIfHighlightObject()
    {
        // Arrows from the previous sentence are cleared first; none are added once all sentences
        // have passed, or when the entry is missing or empty.
        DestroyArrows();
        GameObject arrowObj;
        if (currentSentence != textSentences.Count)
        {
            if (currentSentence < gameObjectToHighlight.Count && gameObjectToHighlight[currentSentence] != string.Empty)
            {
                List<GameObject> objects = new List<GameObject>();
                List<string> tags = new List<string>();

                tags.AddRange(GetTags());

                for (int i = 0; i < tags.Count; i++)
                {
                    objects.AddRange(GameObject.FindGameObjectsWithTag(tags[i]));
                }

                arrowObj = null;
                for (int i = 0; i < objects.Count; i++)
                {
                    // UI arrows sit one arrow height above the target and are parented to this
                    // message.
                    if (isUiTutorial)
                    {
                        Vector2 temp = new Vector2(0, arrow.GetComponent<RectTransform>().sizeDelta.y);
                        arrowObj = Instantiate(arrow,
                            ((Vector2)objects[i].transform.position + temp), arrow.transform.rotation);

                        arrowObj.transform.localScale = new Vector3(1, 1, 1);
                        arrowObj.GetComponent<Arrow>().tag = objects[i].tag;
                        arrowObj.GetComponent<Arrow>().parent = objects[i];
                    }
                    else
                    {
                        // World arrows sit five collider heights above the target, are scaled to
                        // 0.005 and placed under World Canvas.
                        Vector2 temp = new Vector2(0, objects[i].GetComponent<BoxCollider2D>().bounds.size.y * 5);
                        arrowObj = Instantiate(arrow,
                            ((Vector2)objects[i].transform.position + temp), arrow.transform.rotation);

                        arrowObj.transform.localScale = new Vector3(0.005f, 0.005f, 1);
                        arrowObj.GetComponent<Arrow>().target = objects[i];
                        arrowObj.GetComponent<Arrow>().tag = objects[i].tag;
                    }
                    if (isUiTutorial)
                    {
                        arrowObj.transform.SetParent(transform);
                    }
                    else
                    {
                        arrowObj.transform.SetParent(GameObject.Find("World Canvas").transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// hasDestroyed is set first to block input. Level and music changes, arrow cleanup, the
    /// countdown, the typing stop and the shrink follow. The object is removed after 0.5 seconds,
    /// matching the shrink time.
    /// </summary>
    private void DestroyTutorial()
    {
        hasDestroyed = true;
        if (loadLevelWhenFinished)
        {
            GameObject.Find("Canvas").GetComponent<MothershipScript>().LoadLevel(levelToLoadName);

            // For these scenes the music object fades out, and except for Failure 3 it plays the
            // chosen track one second later.
            if (levelToLoadName == "Mothership")
            {
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1);
            }

            if (levelToLoadName == "Main Menu")
            {
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 1;
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1);
            }

            if (levelToLoadName == "Failure 3")
            {
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 10;
                GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
            }
        }

        DestroyArrows();

        // With showControlsAfter set, InstantiateControls activates the countdown instead, without
        // the DecrementTime call.
        if (countdown && !showControlsAfter)
        {
            countdown.SetActive(true);
            countdown.GetComponent<Countdown>().Invoke("DecrementTime", 1f);
        }

        CancelInvoke("AddNextLetter");
        ShowTutorial(new Vector2(1, 1), new Vector2(0, 0));
        if (showControlsAfter)
        {
            InstantiateControls();
        }
        // Invoke finds the parameterless Destroy below by name, not Object.Destroy.
        Invoke("Destroy", .5f);
    }

    private void Destroy()
    {
        // The TutorialController, when one exists, checks for further tutorials before this object
        // goes.
        if (GameObject.Find("TutorialObject"))
        {
            GameObject.Find("TutorialObject").GetComponent<TutorialController>().CheckTutorials();
        }
        Destroy(gameObject);
    }

    private void DestroyArrows()
    {
        GameObject[] arrows = GameObject.FindGameObjectsWithTag("Arrow");
        foreach (GameObject arrow in arrows)
        {
            // Kept arrows move under their Arrow parent so they outlive this message; every other
            // arrow found is destroyed.
            if (!arrowsToKeep.Contains(arrow.GetComponent<Arrow>().tag))
            {
                Destroy(arrow);
            }
            else
            {
                arrow.transform.SetParent(arrow.GetComponent<Arrow>().parent.transform);
            }
        }
    }

    /// <summary>
    /// Sets which escape pools GetRandomMessage draws from; any mix can be on at once.
    /// </summary>
    public void SetTutorialType(bool motherShipComing, bool bossFight, bool normal, bool beamMessage)
    {
        isOnWay = motherShipComing;
        isBossArrived = bossFight;
        isNormal = normal;
        isBeamMessage = beamMessage;
    }

    /// <summary>
    /// Boss lines are picked by this number rather than at random, so it must be 0 to 4.
    /// </summary>
    public void SetBossMessage(int messageNumber)
    {
        isOnWay = false;
        isBossArrived = false;
        isNormal = false;
        isBossMessage = true;
        bossMessageNumber = messageNumber;
    }

    /// <summary>
    /// Each branch wraps every line in double quotes. Every branch except boss picks a line with
    /// Random.Range, whose upper bound is exclusive. Escape pools add up from the type flags, and
    /// the beam line names the key bound to the mothership action. An unknown type returns null.
    /// </summary>
    private string GetRandomMessage(string messageType)
    {
        if (messageType == "escape")
        {
            List<string> tempMessage = new List<string>();
            if (isNormal)
            {
                tempMessage.Add("We've arrived! Bring me those humans!");
                tempMessage.Add("Quick, get over here! I'm shaking with anticipation!");
                tempMessage.Add("Move, move, move! Bring me those wiggly beings!");
                tempMessage.Add("Evacuation ready!");
                tempMessage.Add("Pedal to the shiny space metal! We're here!");
                tempMessage.Add("Come here now! You better have some of those juicy yellow humans!");
            }

            if (isBossArrived)
            {
                tempMessage.Add("We’re here!You’re only meant to fight him when you’re ready!");
                tempMessage.Add("Hurry! I was hoping you’d beat him at the first time of asking!");
                tempMessage.Add("We’ve arrived! There aren’t many days left!");
            }
            if (isOnWay)
            {
                tempMessage.Add("We’re on our way, don’t get blown up!");
                tempMessage.Add("Okay we’re coming, hold out a little longer!");
                tempMessage.Add("You’re interrupting my favourite TV show, fine I’m coming.");
            }
            if (isBeamMessage)
            {
                string mothership = GameObject.FindGameObjectWithTag("ControlsManager").
                    GetComponent<RebindableData>().KeyName("mothership");
                tempMessage.Add("Remember to press the " + mothership + " key to call the mothership.");
            }

            for (int i = 0; i < tempMessage.Count; i++)
            {
                tempMessage[i] = string.Format("\"{0}\"", tempMessage[i]);
            }

            return tempMessage[Random.Range(0, tempMessage.Count)];
        }
        else if (messageType == "boss")
        {

            List<string> tempMessage = new List<string>();
            tempMessage.Add("HA HA! I have arrived! Now it is your turn to die puny being!");
            tempMessage.Add("GET ON THOSE TURRETS YOU COWARDS!");
            tempMessage.Add("FOOLS! I'LL DEAL WITH THIS MYSELF!");
            tempMessage.Add("WHAT!?! WHAT IS HAPPENING???");
            tempMessage.Add("NOOOOOOOOOO!!!");

            for (int i = 0; i < tempMessage.Count; i++)
            {
                tempMessage[i] = string.Format("\"{0}\"", tempMessage[i]);
            }

            return tempMessage[bossMessageNumber];
        }
        else if (messageType == "death")
        {

            List<string> tempMessage = new List<string>();
            tempMessage.Add("Stop putting holes in my ship!");
            tempMessage.Add("I bet Christos is really shaking in his cybernetic booties after that display...");
            tempMessage.Add("Have you tried not getting hit by the red orbs of death?");
            tempMessage.Add("Ah, did you not realise that Red means no touchy?");
            tempMessage.Add("Ok, try not getting hit next time.");
            tempMessage.Add("Do I really need to say anything? Get back out there!");
            tempMessage.Add("I had such high hopes for you.");
            tempMessage.Add("Take your time, it's not like a giant weapon of destruction is pointing our way.");

            for (int i = 0; i < tempMessage.Count; i++)
            {
                tempMessage[i] = string.Format("\"{0}\"", tempMessage[i]);
            }

            return tempMessage[Random.Range(0, tempMessage.Count)];
        }
        else if (messageType == "daily")
        {
            #region messages
            List<string> tempMessage = new List<string>();
            tempMessage.Add("Mmm, we need to find more uses for their...wiggly bits.");
            tempMessage.Add("Nothing like the smell of human in the morning.");
            tempMessage.Add("You're lucky to have this job, it is rewarding. Isn't it?");
            tempMessage.Add("Try not to scratch the paint on the ship...we've only got one.");
            tempMessage.Add("What a b-e-a-utiful day to take humans from their homes.");
            tempMessage.Add("Did you know that humans leak liquid from their eyes!? Such strange creatures.");
            tempMessage.Add("It's like these humans are infinite! They breed like the small, fluffy," +
                " long eared, quadruped creatures on their homeworld.");
            tempMessage.Add("MUHAHAHAHA. Sorry, I was practicing my victory cry.");
            tempMessage.Add("Be sure to kill a few of those red guys for me, the selfish ingrates!");
            tempMessage.Add("Squish them! Squish them all! *Ahem* Sorry about that.");
            tempMessage.Add("Do you know any recipes for curried eyeballs?");
            tempMessage.Add("I love this job.");
            tempMessage.Add("Some of these humans have small ones inside them! Fascinating");
            tempMessage.Add("Their eye liquid tastes salty. It makes a glorious soup.");
            tempMessage.Add("There appears to be two types of humans, and they both have wiggly bits." +
                " It must be inconvenient.");
            tempMessage.Add("Bring me humans!!!...Please!");
            tempMessage.Add("Christos is coming, get out there!");
            tempMessage.Add("I love the sound they make when they're processed.");
            tempMessage.Add("Don't worry, they don't have feelings. It's a defence mechanism.");
            tempMessage.Add("Human rears are soo flabby.");
            #endregion
            for (int i = 0; i < tempMessage.Count; i++)
            {
                tempMessage[i] = string.Format("\"{0}\"", tempMessage[i]);
            }

            return tempMessage[Random.Range(0, tempMessage.Count)];

        }
        return null;
    }

    private void InstantiateControls()
    {
        countdown.SetActive(true);
        // Scale and anchored position are set after parenting, so they apply relative to Canvas.
        GameObject keys = Instantiate(controlsImage,
            controlsImage.GetComponent<RectTransform>().anchoredPosition, controlsImage.transform.rotation);
        keys.transform.SetParent(GameObject.Find("Canvas").transform);
        keys.transform.localScale = new Vector3(1f, 1f, 1f);
        keys.GetComponent<RectTransform>().anchoredPosition = controlsImage.GetComponent<RectTransform>().anchoredPosition;
    }
}
