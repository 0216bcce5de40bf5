/*
 * Runs the home screen: it mirrors AudioManager's sound flag on the toggle button, localises the
 * exit question and handles quit requests. The local sound flag is flipped together with
 * AudioManager.SwitchSound so the sprite keeps matching.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour {
    private bool sound;
    [SerializeField] private Sprite soundOn;
    [SerializeField] private Sprite soundOff;
    [SerializeField] private Image soundButton;
    [SerializeField] private Text questionText;

    [SerializeField] private GameObject ExitLayout;
    [SerializeField] private GameObject ThankyouLayout;

    private void Start(){
        // Time.timeScale persists across scenes, so a game left frozen must be unfrozen here.
        if (Time.timeScale == 0) {
            Time.timeScale = 1.0f;
        }

        sound = AudioManager.instance.sound;

        if (sound) {
            soundButton.sprite = soundOn;
        }
        else {
            soundButton.sprite = soundOff;
        }

        if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
            questionText.text = "你要退出游戏吗 ?";
        }
        if (Application.systemLanguage == SystemLanguage.Vietnamese) {
            questionText.text = "Bạn có muốn thoát trò chơi ?";
        }
    }

    public void SwitchSound(){
        sound = !sound;

        if (sound) {
            soundButton.sprite = soundOn;
        }
        else {
            soundButton.sprite = soundOff;
        }

        AudioManager.instance.SwitchSound();
    }

    public void PlaySoundClickButton(){
        AudioManager.instance.ClickButton();
    }

    public void QuitGame(){
        PlaySoundClickButton();
        // This passes ADType.AD_QuitGame to SDK.ShowAD; Application.Quit is called from
        // YesQuitGame and WaitExit, not here.
        SDK.ShowAD(ADType.AD_QuitGame);
    }

    public void YesQuitGame(){
        Application.Quit();
    }

    /// <summary>
    /// Shows the thank-you layout and quits after three seconds of scaled time.
    /// </summary>
    private System.Collections.IEnumerator WaitExit(){
        ThankyouLayout.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        Application.Quit();
    }
}
