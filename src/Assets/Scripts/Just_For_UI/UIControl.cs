using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using TMPro;


/// <summary>
/// Drives the main-menu camera between stations, the settings controls and the scene switches. Only
/// the "Main Menu" scene gets its widgets filled in Start.
/// </summary>
public class UIControl : MonoBehaviour
{
    /// <summary>
    /// Values are cast to int to index cameraPositions, so the enum order must match that list's
    /// order in the inspector.
    /// </summary>
    public enum MenuPosition
    {
        mainMenu, singleplayer, firingRange, towerOfTurrets, multiplayer, settings, inventory, loadout, weapons, exiting, moving
    }

    public List<Transform> cameraPositions;

    /// <summary>
    /// SetMenuPosition overwrites this with the full remaining distance, and Update uses it as a
    /// per-second speed. The trip therefore takes about one second, e.g. 10 units away moves at 10
    /// units/s.
    /// </summary>
    public float distanceDif;
    /// <summary>
    /// Same idea for rotation: 90 degrees away turns at 90 degrees/s, so the turn finishes together
    /// with the move.
    /// </summary>
    public float rotationDif;
    public MenuPosition targetMenuPosition;
    public MenuPosition menuPosition;
    public Transform menuCamera;

    public AudioMixer audioMixer;

    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown graphicsDropdown;

    public Slider volumeSlider;
    public Slider sensitivitySlider;
    public Slider sensitivityScopedSlider;

    public TextMeshProUGUI volumeNumber;
    public TextMeshProUGUI sensitivityNumber;
    public TextMeshProUGUI sensitivityScopedNumber;

    public GameObject weaponTree;
    public GameObject treeParent;

    Resolution[] resolutions;

    // Start is called before the first frame update
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Main Menu")
        {
            resolutions = Screen.resolutions; // Gets the resolutions your device is able to support.

            resolutionDropdown.ClearOptions(); // Gets rid of all the default resolutions.

            List<string> options = new List<string>();

            int currentResolutionIndex = 0;
            for (int i = 0; i < resolutions.Length; i++) // Goes through all the possible resolutions and adds them to the dropdown.
            {
                string option = resolutions[i].width + " x " + resolutions[i].height;
                options.Add(option);

                // If no supported resolution matches the current one, the dropdown keeps index 0.
                if (resolutions[i].Equals(Screen.currentResolution))
                {
                    currentResolutionIndex = i;
                }
            }

            resolutionDropdown.AddOptions(options); // Adds new resolutions to the dropdown menu.

            resolutionDropdown.value = currentResolutionIndex; // Sets the display value of the dropdown menu to the current resolution.
            resolutionDropdown.RefreshShownValue(); // Refreshes the display.

            // PlayerPrefs returns 0 for a key that was never saved, so first launch starts at 0.
            volumeSlider.value = PlayerPrefs.GetFloat("volume"); // Sets the default value of the volume slider to what it was last time.

            graphicsDropdown.value = PlayerPrefs.GetInt("QualityLevel"); // Sets the default value of the graphics dropdown to what it was last time.

            sensitivityScopedNumber.transform.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sensitivityScoped"); // Sets the value of the sensitivityScope slider in case it overflows the normal sensitivity.
            sensitivityNumber.transform.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sensitivity");

            // Weapon trees

            for (int i = 1; i <= GameControl.gc.GetComponent<SaveInfo>().treeXP.Count; i++)
            {
                GameObject newTree = Instantiate(weaponTree, treeParent.transform);
                // Trees sit 145 units apart starting at -110: tree 1 at -110, tree 2 at 35, tree 3
                // at 180.
                newTree.transform.localPosition = new Vector3(-110f + (145*(i-1)), 37f, 0f);
                // Tree numbers are 1-based; other scripts read treeXP[tree - 1].
                newTree.GetComponent<WeaponTree>().tree = i;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (menuPosition != targetMenuPosition)
        {
            // MoveTowards and RotateTowards never overshoot, so the camera ends exactly on the
            // target and this check eventually passes.
            if (menuCamera.position == cameraPositions[(int)targetMenuPosition].position && menuCamera.rotation == cameraPositions[(int)targetMenuPosition].rotation)
            {
                menuPosition = targetMenuPosition;
                Debug.Log("Sucessfully set position to " + menuPosition);
            }
            else
            {
                Debug.Log("Moving " + menuPosition + " to " + targetMenuPosition);
                menuCamera.position = Vector3.MoveTowards(menuCamera.position, cameraPositions[(int)targetMenuPosition].position, distanceDif * Time.deltaTime);
                menuCamera.rotation = Quaternion.RotateTowards(menuCamera.rotation, cameraPositions[(int)targetMenuPosition].rotation, rotationDif * Time.deltaTime);
            }
        }
    }

    public void SetMenuPosition(string menuPos)
    {
        try
        {
            // Marking the menu as moving makes Update see a mismatch even when the new target
            // equals the old position.
            menuPosition = MenuPosition.moving;
            // Enum.Parse is case-sensitive and throws on an unknown name, which lands in the catch
            // below.
            targetMenuPosition = (MenuPosition)System.Enum.Parse(typeof(MenuPosition), menuPos);
            distanceDif = Vector3.Distance(menuCamera.position, cameraPositions[(int)targetMenuPosition].position);
            rotationDif = Quaternion.Angle(menuCamera.rotation, cameraPositions[(int)targetMenuPosition].rotation);

            Debug.Log("Menu selection " + targetMenuPosition + " pos " + cameraPositions[(int)targetMenuPosition]);
        }
        catch (System.Exception)
        {
            Debug.LogErrorFormat("SetMenuPosition couldn't set string " + menuPos + " to an enum of MenuPosition");
        }
    }

    public void FiringRange()
    {
        // LoadScene finishes on the next frame, so the lines after it still run first.
        SceneManager.LoadScene("Firing Range");
        GameControl.gameMode = GameControl.GameModes.FiringRange;
        Cursor.lockState = CursorLockMode.Locked;
    }
    
    public void TowerOfTurrets()
    {
        SceneManager.LoadScene("Tower Of Turrets");
        GameControl.gameMode = GameControl.GameModes.TowerOfTurrets;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("Main Menu");
        GameControl.gameMode = GameControl.GameModes.MainMenu;
        GameControl.tankList = new List<Initialization>();
        Cursor.lockState = CursorLockMode.None;

        // Earned XP and sines are added to the saved totals before saving.
        GameControl.gc.GetComponent<SaveInfo>().totalXP += GameControl.gc.GetComponent<SaveInfo>().xpEarned;
        GameControl.gc.GetComponent<SaveInfo>().sines += GameControl.gc.GetComponent<SaveInfo>().sinesEarned;
        GameControl.gc.GetComponent<SaveInfo>().SaveStats();
    }

    ///// SETTINGS /////

    public void SetVolume()
    {
        float vol = volumeSlider.value;
        audioMixer.SetFloat("volume", vol); // Sets audio to selected volume percentage.
        PlayerPrefs.SetFloat("volume", vol);

        // Maps the slider to a percentage: -80 shows 0%, -40 shows 50%, 0 shows 100%.
        volumeNumber.SetText(Mathf.Round((vol * 1.25f) + 100) + "%");
    }

    public void SetQuality()
    {
        int quality = graphicsDropdown.value;

        QualitySettings.SetQualityLevel(quality); // Sets graphics to selected quality.
        PlayerPrefs.SetInt("QualityLevel", quality);
    }

    public void SetResolution()
    {
        int res = resolutionDropdown.value;
        // The dropdown index lines up with the resolutions array filled in Start.
        Resolution resolution = resolutions[res];

        Screen.SetResolution(resolution.width, resolution.height, FullScreenMode.FullScreenWindow); // Sets resolution to selected resolution.
        PlayerPrefs.SetInt("ResolutionLevel", res);
    }

    public void SetSensitivity(Slider sensitivity)
    {
        // The value is rounded before saving so the label and later reads show the same number,
        // e.g. 1.237 becomes 1.24.
        PlayerPrefs.SetFloat("sensitivity", (float)System.Math.Round(sensitivity.value, 2)); // Saves sensitivity and rounds to the nearest hundreth.

        sensitivityNumber.SetText(PlayerPrefs.GetFloat("sensitivity").ToString()); // Sets the actual sensitivity number.

        // Sets the scope sensitivity values and fixes it if it goes over.

        sensitivityScopedNumber.SetText(PlayerPrefs.GetFloat("sensitivityScoped") + " / " + PlayerPrefs.GetFloat("sensitivity"));
        // Scoped sensitivity can never exceed the normal one, so lowering the normal value pulls
        // the scoped value down too.
        sensitivityScopedNumber.transform.parent.GetComponent<Slider>().maxValue = PlayerPrefs.GetFloat("sensitivity");
        if (sensitivityScopedNumber.transform.parent.GetComponent<Slider>().value > PlayerPrefs.GetFloat("sensitivity"))
        {
            sensitivityScopedNumber.transform.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sensitivity");
        }
    }

    public void SetSensitivityScoped(Slider sensitivityScoped)
    {
        PlayerPrefs.SetFloat("sensitivityScoped", (float)System.Math.Round(sensitivityScoped.value, 2)); // Saves sensitivity and rounds to the nearest hundreth.

        sensitivityScopedNumber.SetText(PlayerPrefs.GetFloat("sensitivityScoped") + " / " + PlayerPrefs.GetFloat("sensitivity")); // Sets the scope sensitivity values.
    }

    public void PressAndClick()
    {
        // Stored as a plain string, so readers must compare against exactly this text.
        PlayerPrefs.SetString("Inventory Preference", "Press and Click");
    }

    public void HoldAndRelease()
    {
        PlayerPrefs.SetString("Inventory Preference", "Hold and Release");
    }
}
