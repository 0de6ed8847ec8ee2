/*
 * Drives a two-button pause menu from controller input. Each frame it reads a vertical axis and
 * two buttons, moves the highlight, and runs the chosen command through Globals. Commands are
 * looked up by method name in the command array, so their order must match the button order and
 * the lengths of buttons and buttonText.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class script_pauseMenu : MonoBehaviour
{
    /*
     Button 0 is Resume
     Button 1 is Exit
     */

    Globals global;
    int selectedSpot;

    [SerializeField] Image[] buttons;
    [SerializeField] TextMeshProUGUI[] buttonText;
    [SerializeField] Sprite buttonUnselected;
    [SerializeField] Sprite buttonSelected;
    [SerializeField] Color color_black;
    [SerializeField] Color color_white;

    string[] command;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        // Index i holds the name of the method that button i runs. Invoke calls it by name, so
        // renaming a command method means updating these strings.
        command = new string[2];
        command[0] = "command_unpause";
        command[1] = "command_exit";
    }

    #region Input
    int onPause;
    bool somethingChanged;

    //Controller Inputs
    bool up, down, left, right, interact, b;

    void Update()
    {
        updateInput();
        applyInput();
        if(somethingChanged == true)
        {
            updateSprites();
        }
    }

    private void OnEnable()
    {
        // Reopening the menu always starts on Resume.
        selectedSpot = 0;
        updateSprites();
    }

    bool stickLocked = false;
    void updateInput()
    {
        //Set all flags to false
        up = false;
        down = false;
        left = false;
        right = false;
        interact = false;
        b = false;

        // stickLocked lets a held stick register only one step. It unlocks once the axis returns
        // inside the -0.5 to 0.5 dead zone.
        if (Input.GetAxis("Menu Vertical") >= 0.5f && stickLocked == false)
        {
            up = true;
            stickLocked = true;
        }
        if (Input.GetAxis("Menu Vertical") <= -0.5f && stickLocked == false)
        {
            down = true;
            stickLocked = true;
        }
        if (Input.GetAxis("Menu Vertical") < 0.5f && Input.GetAxis("Menu Vertical") > -0.5f)
        {
            stickLocked = false;
        }

        if(Input.GetButtonDown("Menu A"))
        {
            interact = true;
        }
        if (Input.GetButtonDown("Menu B"))
        {
            b = true;
        }
    }

    void applyInput()
    {
        // Down moves toward index 0 and up toward the last button, clamped at both ends without
        // wrapping.
        if(down == true)
        {
            if (selectedSpot > 0)
            {
                selectedSpot--;
                somethingChanged = true;
            }
        }
        if (up == true)
        {
            if (selectedSpot < (buttons.Length - 1))
            {
                selectedSpot++;
                somethingChanged = true;
            }
        }

        if(interact == true)
        {
            Invoke(command[selectedSpot], 0);
        }

        // Menu B resumes whichever button is highlighted.
        if (b == true)
        {
            command_unpause();
        }
    }
    #endregion

    void updateSprites()
    {
        // Every button is reset to the unselected look first, so only the current one ends up
        // highlighted.
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].sprite = buttonUnselected;
            buttonText[i].color = color_white;
        }
        buttons[selectedSpot].sprite = buttonSelected;
        buttonText[selectedSpot].color = color_black;
    }

    //Button Commands
    void command_unpause()
    {
        global.pauseGameSwitch();
    }
    void command_exit()
    {
        global.sceneManage_exitAndSave();
    }
}
