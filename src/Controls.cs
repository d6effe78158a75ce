/*
 * Runs the key-rebinding menu. Start takes the shared key list from the Rebindable Manager and
 * collects one label per child of keyHolder, so keys, labels and defaults are matched by index.
 * SetKey arms a rebind, and the next press seen in Update is removed from any other binding,
 * assigned to the key whose inputName matches and shown on its label. Any rebind sets
 * anythingChanged, which makes HideControlsMenu open a confirmation dialog instead of closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Controls : MonoBehaviour
{
    public RebindableData rebindableManager;
    public List<RebindableKey> rebindKeys;

    public List<Text> buttonTexts = new List<Text>();

    public string objToRebind;

    private bool isRebinding;

    public GameObject keyHolder;

    public Text currentKey;

    List<KeyCode> defaultControls = new List<KeyCode>();
    [HideInInspector]
    GameObject controlMenu;
    GameObject audioMenu;
    GameObject videoMenu;
    string textSpeed;

    public bool anythingChanged;

    void Start()
    {
        GetTextState();
        GetDefaults();

        rebindableManager = GameObject.Find("Rebindable Manager").GetComponent<RebindableData>();
        rebindKeys = rebindableManager.GetCurrentKeys();
        GetButtonTexts();
    }
    /// <summary>
    /// ResetControls copies these by index, so rebindKeys must list its actions in this same order
    /// and have no more than nine entries.
    /// </summary>
    private void GetDefaults()
    {
        defaultControls.Add(KeyCode.W);
        defaultControls.Add(KeyCode.S);
        defaultControls.Add(KeyCode.A);
        defaultControls.Add(KeyCode.D);
        defaultControls.Add(KeyCode.Mouse0);
        defaultControls.Add(KeyCode.Mouse1);
        defaultControls.Add(KeyCode.LeftShift);
        defaultControls.Add(KeyCode.Space);
        defaultControls.Add(KeyCode.E);
    }

    public void HideControlsMenu(GameObject controlsMenu)
    {
        if (anythingChanged)
        {
            // HideMenu later closes the menu stored here, so the dialog path must run before
            // HideMenu is used.
            controlMenu = controlsMenu;
            MainMenu menuInteractable = GameObject.Find("Menu Holder").GetComponent<MainMenu>();
            menuInteractable.completeOption.isExiter = false;
            menuInteractable.completeOption.isLoader = false;
            menuInteractable.completeOption.closesOptions = true;
            menuInteractable.completeOption.SetTitleText("Are you sure?");
            menuInteractable.completeOption.gameObject.SetActive(true);
        }
        else {
            controlsMenu.gameObject.SetActive(false);
        }
    }

    public void ResetControls()
    {
        // Labels use the same mouse naming as Update, so a reset shows left click and right click
        // rather than the raw code names.
        for (int i = 0; i < rebindKeys.Count; i++)
        {
            rebindKeys[i].input = defaultControls[i];
            buttonTexts[i].text = rebindKeys[i].input.ToString();
            if (rebindKeys[i].input.ToString().Equals("Mouse0"))
            {
                buttonTexts[i].text = "left click";
            }
            if (rebindKeys[i].input.ToString().Equals("Mouse1"))
            {
                buttonTexts[i].text = "right click";
            }
        }
    }

    private void CheckOtherControls(KeyCode current)
    {
        // index pairs each key with the label at the same position in buttonTexts.
        int index = 0;
        foreach (RebindableKey key in rebindKeys)
        {
            if (key.input == current)
            {
                // KeyCode 0 is None, so a key taken by the new binding is left unbound and its
                // label reads None.
                key.input = 0;
                buttonTexts[index].text = key.input.ToString();
            }
            index++;
        }
    }

    public void HideMenu()
    {
        controlMenu.SetActive(false);
        if (audioMenu)
        {
            audioMenu.SetActive(false);
        }
    }

    void GetButtonTexts()
    {
        foreach (Transform child in keyHolder.transform)
        {
            buttonTexts.Add(child.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>());
        }
    }

    public void SetKey(Keybinding keyScript)
    {
        anythingChanged = true;
        objToRebind = keyScript.keyName;
        // keyNumber picks the label by its position among keyHolder's children.
        currentKey = buttonTexts[keyScript.keyNumber];
        isRebinding = true;
    }

    void Update()
    {
        if (isRebinding)
        {
            if (Input.anyKeyDown)
            {
                KeyCode newKey = FetchPressedKey();

                // Clearing runs before assignment, so the chosen action keeps the key even when it
                // already held it.
                CheckOtherControls(newKey);

                for (int i = 0; i < rebindKeys.Count; i++)
                {
                    if (rebindKeys[i].inputName == objToRebind)
                    {
                        rebindKeys[i].input = newKey;
                        currentKey.text = newKey.ToString();
                        if (currentKey.text.Equals("Mouse0"))
                        {
                            currentKey.text = "left click";
                        }
                        if (currentKey.text.Equals("Mouse1"))
                        {
                            currentKey.text = "right click";
                        }
                    }
                }
                // Rebind mode ends after one press, whether or not any inputName matched.
                objToRebind = string.Empty;
                isRebinding = false;
            }
        }
    }

    KeyCode FetchPressedKey()
    {
        // Scans codes 0 to 329, skipping 128 to 255, and returns the first one pressed this frame;
        // if none is found it returns 0.
        int keyCount = 330;

        for (int i = 0; i < keyCount; i++)
        {
            if (i < 128 || i > 255)        
            {
                KeyCode keyCode = (KeyCode)i;
                if (Input.GetKeyDown(keyCode))
                {
                    return keyCode;
                }
            }
        }
        return (KeyCode)0;
    }

    private void GetTextState()
    {
        //set up default values if they are not already set
        if (PlayerPrefs.GetString("text") == string.Empty)
        {
            // Later reads of the text setting (TutorialMessage treats Default as letter-by-letter
            // typing) find a value from here on.
            PlayerPrefs.SetString("text", "Default");
            textSpeed = "default";
        }
    }
}
