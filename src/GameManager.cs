/*
 * A persistent object that holds the current level, reads and writes unlock progress through
 * PlayerPrefs, and requests the quit-game ad when Escape is pressed.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    [HideInInspector]
    public int currentLevel;
    private string DUL = "DataUnlockLevel";
    private string DUP = "DataUnlockPlant";

    public int DataUnlockLevel
    {
        // A missing key is first written with its default, 0 here and 4 for plants, so every read
        // returns a stored value.
        get
        {
            if (!PlayerPrefs.HasKey(DUL))
                PlayerPrefs.SetInt(DUL, 0);
            return PlayerPrefs.GetInt(DUL);
        }
        set
        {
            PlayerPrefs.SetInt(DUL, value);
        }
    }
    public int DataUnlockPlant
    {
        get
        {
            if (!PlayerPrefs.HasKey(DUP))
                PlayerPrefs.SetInt(DUP, 4);
            return PlayerPrefs.GetInt(DUP);
        }
        set
        {
            PlayerPrefs.SetInt(DUP, value);
        }
    }

    void Awake()
    {
        // The first instance is kept across scene loads; a later copy destroys its own game
        // object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SDK.ShowAD(ADType.AD_QuitGame);

        }
    }
}
