/*
 * Cycles through a set of light objects on each fire key press, keeping at most one active at a
 * time. Mode 0 means all lights are off, and mode n turns on lightModes[n - 1]. With three lights,
 * presses step 0→1→2→3→0.
 */
using UnityEngine;

public class Flashlight : Weapon, Helper.IFireable
{
    [SerializeField] private GameObject[] lightModes;
    private int currLightMode = 0;
    
    /// <summary>
    /// A value above the array length leaves every light off.
    /// </summary>
    [SerializeField, Tooltip("Start lightmode (0 for start unactive)")] private int startLightMode;

    private void Start()
    {
        if (lightModes != null)
        {
            foreach (GameObject l in lightModes)
                l.SetActive(false);
        }

        // The mode is 1-based, so startLightMode 2 turns on lightModes[1].
        if (startLightMode != 0 && startLightMode <= lightModes.Length)
        {
            lightModes[startLightMode - 1].SetActive(true);
            currLightMode = startLightMode;
        }
    }

    public void Fire(bool isOnKeyDown)
    {
        // Held-key calls are ignored, so one press moves exactly one mode.
        if (!isOnKeyDown)
            return;
        
        ChangeLightMode();
    }

    private void ChangeLightMode()
    {
        if (currLightMode != 0)
            lightModes[currLightMode - 1].SetActive(false);
        
        // At the last mode the counter wraps to 0 and returns before activating anything. With two
        // lights, mode 2 turns off index 1 and ends at 0.
        if (currLightMode < lightModes.Length)
            currLightMode++;
        else
        {
            currLightMode = 0;
            return;
        }
            
        lightModes[currLightMode - 1].SetActive(true);
    }
}
