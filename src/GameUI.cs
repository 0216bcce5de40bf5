/*
 * Drives the in-game interface: it fills the plant picker and the plant-slot bar from arrays sent
 * by LevelManager, shows sun, level and progress, and opens the win and lose screens. Button
 * clicks are handed straight back to LevelManager, which owns the selection and sun state and
 * calls the Update methods here to redraw. One static instance is kept so other scripts reach it
 * without a reference. Each bar slot is read by child index: child 0 is the plant icon, child 1
 * the cooldown fill image and child 2 the price text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {
    public static GameUI instance;

    [Header("UI Element"), Space(5)]
    [SerializeField] private Text sunText;
    [SerializeField] private Text levelText;
    [SerializeField] private Slider progressBar;
    [SerializeField] private Text menuText;
    [SerializeField] private Text winText;
    [SerializeField] private Text loseText;
    [SerializeField] private Text resumeText;
    [SerializeField] private Text replayText;
    [SerializeField] private Text choosePlantText;

    [Header("Color & Sprite"), Space(5)]
    [SerializeField] private Sprite UIMask;
    [SerializeField] private Color enableColor;
    [SerializeField] private Color disableColor;

    [Header("Game Object"), Space(5)]
    [SerializeField] private GameObject winLayout;
    [SerializeField] private GameObject loseLayout;
    [SerializeField] private GameObject startButton;
    [SerializeField] private GameObject plantSelectIcon;
    [SerializeField] private GameObject plantItemContent;
    [SerializeField] private GameObject plantButtonContent;

    [Header("Sound Effect"), Space(5)]
    [SerializeField] private AudioClip winSoundEffect;
    [SerializeField] private AudioClip loseSoundEffect;

    private Animator animator;

    /// <summary>
    /// Keeps the first instance as the shared one and destroys later copies. Time.timeScale is
    /// global and survives scene loads, so a scene entered after WinGame or LoseGame set it to 0
    /// would otherwise stay frozen.
    /// </summary>
    private void Awake(){
        if (instance == null) {
            instance = this;
        }else if (instance != this) {
            Destroy(gameObject);
        }

        animator = GetComponent<Animator>();

        if (Time.timeScale == 0) {
            Time.timeScale = 1.0f;
        }

        CheckLanguage();
    }

    /// <summary>
    /// Only Vietnamese and Simplified Chinese replace the labels; any other system language keeps
    /// the texts set in the scene.
    /// </summary>
    public void CheckLanguage(){
        if (Application.systemLanguage == SystemLanguage.Vietnamese) {
            resumeText.text = "Tiếp tục";
            replayText.text = "Chơi lại";
            menuText.text = "Trở về";
            winText.text = "Chiến thắng !";
            loseText.text = "Thất bại !";
            choosePlantText.text = "Chọn loại cây";
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
            resumeText.text = "继续游戏";
            replayText.text = "重新开始";
            menuText.text = "主菜单";
            winText.text = "你赢了 !";
            loseText.text = "你输了 !";
            choosePlantText.text = "选择植物";
        }
    }

    /// <summary>
    /// Uses the first sprite.Length children of plantItemContent as picker entries, so that
    /// container needs at least that many children and consumePrice at least that many entries.
    /// </summary>
    public void LoadPlantItem(Sprite[] sprite, int[] consumePrice, int length){
        for (int i = 0; i < sprite.Length; i++) {
            AddListener(plantItemContent.transform.GetChild(i).GetComponent<Button>(),i);
            plantItemContent.transform.GetChild(i).GetComponent<Image>().sprite = sprite[i];
            plantItemContent.transform.GetChild(i).GetComponentInChildren<Text>().text = consumePrice[i].ToString();
        }
    }

    public void LoadPlantButton(Sprite[] sprite, int[] consumePrice){
        for (int i = 0; i < plantButtonContent.transform.childCount; i++) {
            // Slots past the selected count show UIMask and an empty price, so removing one plant
            // from a selection of 5 blanks the last slot.
            plantButtonContent.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite = i >= sprite.Length ? UIMask : sprite[i];
            plantButtonContent.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = i >= sprite.Length ? string.Empty : consumePrice[i].ToString();
        }
    }

    public void UpdateSunText(int value){
        sunText.text = value.ToString();
    }

    public void UpdateLevelText(int value){
        levelText.text = "关卡." + value.ToString();
    }

    public void UpdateProgressBar(float value){
        progressBar.value = value;
    }

    public void ShowStartButton(bool value){
        startButton.SetActive(value);
    }


    private void ShowHUD(){
        animator.SetTrigger("Show HUD");
        ObjectSpawn.instance.DestroyPreview();
    }

    public void StartGame(){
        ShowStartButton(false);
        AudioManager.instance.ClickButton();
        LevelManager.instance.StartGame();
        animator.SetTrigger("Hide Select");
        Camera.main.GetComponent<Animator>().SetTrigger("Play");
    }

    public void PlaySoundClickButton(){
        AudioManager.instance.ClickButton();
    }

    public void WinGame(){
        winLayout.SetActive(true);
        AudioManager.instance.PlaySound(winSoundEffect);
        // Freezing scaled time also halts scaled-time coroutines such as Cooldown until time runs
        // again.
        Time.timeScale = 0;
    }

    public void LoseGame(){
        loseLayout.SetActive(true);
        AudioManager.instance.PlaySound(loseSoundEffect);
        Time.timeScale = 0;
    }

    public void PlantItemClick(int value){
        LevelManager.instance.PlantItemClick(value);
    }

    public void PlantButtonClick(int value){
        LevelManager.instance.PlantButtonClick(value);
    }

    public void UpdatePlantItemStatus(int index,bool value){
        plantItemContent.transform.GetChild(index).GetComponent<Image>().color = value ? enableColor : disableColor;
    }

    public void UpdatePlantButtonStatus(bool[] value){
        for (int i = 0; i < value.Length; i++) {
            plantButtonContent.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = value[i] == false ? disableColor : enableColor;
        }
    }

    /// <summary>
    /// A single shared icon is moved under the chosen slot and centred; hiding it leaves it
    /// parented to its last slot.
    /// </summary>
    public void UpdateSelectPlantIcon(int index, bool value){
        if (value) {
            plantSelectIcon.transform.SetParent(plantButtonContent.transform.GetChild(index).transform);
            plantSelectIcon.transform.localPosition = Vector3.zero;
        }
        plantSelectIcon.SetActive(value);
    }

    private void AddListener(Button button, int value){
        // value is a parameter, so each lambda captures its own copy; capturing the for-loop
        // variable i in LoadPlantItem directly would make every button report the final index.
        button.onClick.AddListener(() => PlantItemClick(value));
    }

    public void PlantCooldown(int index, int time){
        StartCoroutine(Cooldown(index, time));
    }

    /// <summary>
    /// Drains the slot's fill image in 0.2 s steps of scaled time: for time 5, fillAmount goes
    /// 0.96, 0.92 and onward for about 25 steps, then LevelManager clears the slot's cooldown flag
    /// so it can be picked again.
    /// </summary>
    private System.Collections.IEnumerator Cooldown(int index,int time){
        Image image = plantButtonContent.transform.GetChild(index).GetChild(1).GetComponent<Image>();
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        float timer = time;
        while (timer > 0.0f) {
            timer = timer - 0.2f;
            image.fillAmount = timer / time;
            if (timer == 0.0f) {
                break;
            }
            yield return wait;
        }
        LevelManager.instance.UpdatePlantCooldown(index,false);
    }
}
