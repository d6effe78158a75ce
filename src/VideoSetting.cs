/*
 * One component, attached to a Dropdown, that plays one or more settings roles chosen by its
 * flags: a text option saved in PlayerPrefs under "text", the screen resolution, or the
 * fullscreen/windowed mode. Start seeds the saved text value, then moves each enabled dropdown to
 * the option matching the saved or current state. The public methods read the selected option's
 * label and either save it, apply it to Screen, or set anythingChanged on the Controls component
 * of the object named "Controls". textSpeedDropdown is assigned only in Start, so SaveElement and
 * ResetValue must not run before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoSetting : MonoBehaviour
{
    public bool isTextSetting = false;
    public bool isResolution = false;
    public bool isScreenSetting = false;
    Dropdown textSpeedDropdown;

    private void Start()
    {
        // Seeding "Default" on first launch gives GetSavedStates a saved value to match against.
        if(!PlayerPrefs.HasKey("text"))
        {
            PlayerPrefs.SetString("text","Default");
        }

        if(isTextSetting)
        {
            // Must precede GetSavedStates, which dereferences textSpeedDropdown.
            Get_UI_Elements();
            GetSavedStates();
        }
        // Both always run; each checks its own flag.
        SetCorrectResolutionOption();
        SetCorrectScreenSetting();
    }


    void SetCorrectScreenSetting() 
    {
        if(isScreenSetting)
        {
            Dropdown dropdown = GetComponent<Dropdown>();
            // Relies on option 0 being the fullscreen entry and option 1 the windowed one.
            if(Screen.fullScreen)
            {
                dropdown.value = 0;
            }
            else{
                dropdown.value = 1;
            }
        }
    }


    void SetCorrectResolutionOption() 
    {
        if(isResolution)
        {
            // Builds a label such as "1920 x 1080" in the same format as the options; if none
            // matches, the dropdown keeps its current value.
            string currentResolution = "" + Screen.width + " x " + Screen.height;
            Dropdown dropdown = GetComponent<Dropdown>();
            
            for(int i = 0; i < dropdown.options.Count;i++)
            {
                
                // The loop has no break, so if labels repeat, the last match wins.
                if(dropdown.options[i].text == currentResolution)
                {
                    dropdown.value = i;
                }
            }
        }
    }
    
    
    void Get_UI_Elements()
    {
        if(isTextSetting)
        {
            textSpeedDropdown = GetComponent<Dropdown>();
        }
    }


    void GetSavedStates()
    {   
        for(int i = 0; i < textSpeedDropdown.options.Count; i++)
        {
            // Exact, case-sensitive match against the saved label; no match leaves the dropdown
            // unchanged.
            if(textSpeedDropdown.options[i].text == PlayerPrefs.GetString("text"))
            {
                textSpeedDropdown.value = i;
            }
        }
    }


    public void SaveElement()
    {
        if(isTextSetting)
        {
            // Saves the label text, not the index, so the choice survives reordering as long as
            // the labels stay the same.
            PlayerPrefs.SetString("text",textSpeedDropdown.options[textSpeedDropdown.value].text);
        }

        // Runs for every role, not only the text setting.
        Dropdown dropdown = GetComponent<Dropdown>();
        print(dropdown.options[dropdown.value].text);
        // Looks the object up by name on every call, so an object named "Controls" with a Controls
        // component must exist.
        GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = true;
    }


    public void ResetValue()
    {
        if(isTextSetting)
        {
            // Stores "Default" as the first-launch seed does; the match in GetSavedStates is
            // case-sensitive.
            PlayerPrefs.SetString("text","Default");
            textSpeedDropdown.value = 0;
        }
    }
    
    
    public void SetResolution()
    {
        Dropdown dropdown = GetComponent<Dropdown>();
        // For example, "1280 x 720" calls SetResolution(1280,720) and keeps the current fullscreen
        // state; any unlisted label resizes nothing.
        switch (dropdown.options[dropdown.value].text)
        {
            case "1920 x 1080":
            {
                Screen.SetResolution(1920,1080,Screen.fullScreen);
                break;
            }
            case "1600 x 900":
            {
                Screen.SetResolution(1600,900,Screen.fullScreen);
                break;
            }
            case "1366 x 768":
            {
                Screen.SetResolution(1366,768,Screen.fullScreen);
                break;
            }
            case "1360 x 768":
            {
                Screen.SetResolution(1360,768,Screen.fullScreen);
                break;
            }
            case "1280 x 720":
            {
                Screen.SetResolution(1280,720,Screen.fullScreen);
                break;
            }
            case "1176 x 664":
            {
                Screen.SetResolution(1176,664,Screen.fullScreen);
                break;
            }
            default:
            {
                GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = true;
                break;
            }
        }
    }


    public void SetScreenSetting()
    {
        Dropdown dropdown = GetComponent<Dropdown>();
        // Labels must be exactly "fullscreen" or "windowed", in lowercase.
        switch (dropdown.options[dropdown.value].text)
        {
            case "fullscreen":
            {
                Screen.fullScreen = true;
                break;
            }
            case "windowed":
            {
                Screen.fullScreen = false;
                break;
            }
            default:
            {
                GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = true;
                break;
            }
        }
    }
}
