/*
 * Holds the state of one level and moves it through two phases. During selection, picker clicks
 * build plantSelectList up to maxPlantCount plants and GameUI redraws the slot bar. StartGame
 * switches to play, where slot clicks choose a plant, CreatePlant spends sun and starts that
 * slot's cooldown, and CleanerPlant removes a plant while the shovel is on. currentPlantSelect
 * uses 100 to mean that no slot is chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
    public static LevelManager instance;

    [SerializeField] private Animator shovelAnimator;
    [SerializeField] private BoxCollider2D floorCollider;
    [SerializeField] private AudioClip shovelSoundEffect;
    [SerializeField] private AudioClip createPlantSoundEffect;
    [SerializeField] private PlantStorageList plantStorageList;

    private bool shovel = false;
    private bool pauseGame = false;
    private bool[] cooldown;

    private bool isSelection;

    private int currentSun;
    private int plantUnlock;
    private int currentLevel;
    private int maxPlantCount;
    private int currentPlantSelect;

    private List<int> plantSelectList;

    /// <summary>
    /// Each sorting layer maps to one plant; Add in CreatePlant throws if that layer is already a
    /// key.
    /// </summary>
    private Dictionary <int, GameObject> planted = new Dictionary<int, GameObject>();//layer,plant

    private void Start(){
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }

        Initialize();
    }

    /// <summary>
    /// Starts with 100 sun and 5 slots. DataUnlockPlant is the index of the newest unlocked plant,
    /// so plantUnlock 2 loads plants 0, 1 and 2, and plantStorageList.plant must reach that index.
    /// Levels are stored zero-based and shown one-based.
    /// </summary>
    private void Initialize(){
        currentSun = 100;
        maxPlantCount = 5;
        isSelection = true;
        currentPlantSelect = 100;
        cooldown = new bool[maxPlantCount];
        plantSelectList = new List<int>();
        currentLevel = GameManager.instance.currentLevel;
        plantUnlock = GameManager.instance.DataUnlockPlant;

        Sprite[] sprite = new Sprite[plantUnlock + 1];
        int[] consumePrice = new int[plantUnlock + 1];

        for (int i = 0; i <= plantUnlock; i++) {
            sprite[i] = plantStorageList.plant[i].selectIcon;
            consumePrice[i] = plantStorageList.plant[i].consumePrice;
        }

        GameUI.instance.UpdateSunText(currentSun);
        GameUI.instance.UpdateLevelText(currentLevel + 1);
        GameUI.instance.LoadPlantItem(sprite, consumePrice, plantUnlock + 1);
    }

    public void StartGame(){
        isSelection = false;
        floorCollider.enabled = true;
        UpdatePlantButtonStatus();
        ObjectSpawn.instance.StartGame();
    }

    /// <summary>
    /// Advances while the one-based level is at most 45, otherwise wraps to 0. Example:
    /// currentLevel 9 stores 10 as current, and if 10 exceeds DataUnlockLevel records it and
    /// unlocks plant plantUnlock + 1 while plantUnlock is below 14. The local currentLevel is an
    /// int copy, so the later checks still see 9.
    /// </summary>
    public void WinGame(){
        if (currentLevel + 1 <= 45) {
            GameManager.instance.currentLevel++;
            if (currentLevel + 1 > GameManager.instance.DataUnlockLevel) {
                GameManager.instance.DataUnlockLevel = currentLevel + 1;
                if (plantUnlock < 14) {
                    GameManager.instance.DataUnlockPlant = plantUnlock + 1;
                }
            }
        }
        else {
            GameManager.instance.currentLevel = 0;
        }
        GameUI.instance.WinGame();
    }

    public void LoseGame(){
        GameUI.instance.LoseGame();
    }

    /// <summary>
    /// Every toggle also clears the chosen plant, so a selection never survives a change of shovel
    /// mode.
    /// </summary>
    public void SelectShovel(){
        shovel = !shovel;
        shovelAnimator.SetBool("Shovel", shovel);
        AudioManager.instance.PlaySound(shovelSoundEffect);
        GameUI.instance.UpdateSelectPlantIcon(currentPlantSelect, false);
        currentPlantSelect = 100;
    }

    public void PlantItemClick(int value){
        // Ignores duplicates and clicks once 5 plants are chosen; the start button appears only
        // when the list is full.
        if (plantSelectList.Contains(value) == false && plantSelectList.Count < maxPlantCount) {
            plantSelectList.Add(value);

            Sprite[] sprite = new Sprite[plantSelectList.Count];
            int[] consumePrice = new int[plantSelectList.Count];

            for (int i = 0; i < plantSelectList.Count; i++) {
                sprite[i] = plantStorageList.plant[plantSelectList[i]].selectIcon;
                consumePrice[i] = plantStorageList.plant[plantSelectList[i]].consumePrice;
            }

            GameUI.instance.UpdatePlantItemStatus(value, false);
            GameUI.instance.LoadPlantButton(sprite, consumePrice);
            if (plantSelectList.Count == maxPlantCount) {
                GameUI.instance.ShowStartButton(true);
            }
        }
    }

    public void PauseGame(){
        pauseGame = !pauseGame;

        Time.timeScale = !pauseGame ? 1 : 0;

        AudioManager.instance.ClickButton();

        floorCollider.enabled = !pauseGame;
    }

    /// <summary>
    /// value is a slot index. In selection it returns that slot's plant to the picker and shifts
    /// later slots left; List.Remove matches by value, which is exact because the list holds no
    /// duplicates. In play it selects the slot only when it is not cooling down and currentSun
    /// covers its price, otherwise it clears the selection; both paths turn the shovel off first.
    /// </summary>
    public void PlantButtonClick(int value){
        if (isSelection) {
            if (plantSelectList.Count > value) {
                GameUI.instance.UpdatePlantItemStatus(plantSelectList[value], true);
                plantSelectList.Remove(plantSelectList[value]);

                Sprite[] sprite = new Sprite[plantSelectList.Count];
                int[] consumePrice = new int[plantSelectList.Count];

                for (int i = 0; i < plantSelectList.Count; i++) {
                    sprite[i] = plantStorageList.plant[plantSelectList[i]].selectIcon;
                    consumePrice[i] = plantStorageList.plant[plantSelectList[i]].consumePrice;
                }

                GameUI.instance.LoadPlantButton(sprite, consumePrice);
                if (plantSelectList.Count < maxPlantCount) {
                    GameUI.instance.ShowStartButton(false);
                }
            }
        }
        else {
            if (cooldown[value] == false && currentSun >= plantStorageList.plant[plantSelectList[value]].consumePrice) {
                if (shovel) {
                    SelectShovel();
                }
                currentPlantSelect = value;
                GameUI.instance.UpdateSelectPlantIcon(value, true);
            }
            else {
                if (shovel) {
                    SelectShovel();
                }
                currentPlantSelect = 100;
                GameUI.instance.UpdateSelectPlantIcon(value, false);
            }
        }
    }

    public void UpdateSun(int value){
        currentSun = currentSun + value;
        GameUI.instance.UpdateSunText(currentSun);
        UpdatePlantButtonStatus();
    }

    /// <summary>
    /// Requires plantSelectList to hold maxPlantCount entries, which holds after StartGame because
    /// the start button only shows once the list is full. A slot is enabled when currentSun is at
    /// least its price: 50 sun against a price of 100 gives false.
    /// </summary>
    private void UpdatePlantButtonStatus(){
        bool[] firstChildActive = new bool[maxPlantCount];

        for (int i = 0; i < firstChildActive.Length; i++) {
            firstChildActive[i] = currentSun < plantStorageList.plant[plantSelectList[i]].consumePrice ? false : true;
        }

        GameUI.instance.UpdatePlantButtonStatus(firstChildActive);
    }

    public void UpdatePlantCooldown(int index,bool value){
        cooldown[index] = value;
    }

    public void PlantDestroy(int layer){
        planted.Remove(layer);
    }

    public void CleanerPlant(Vector3 position,int index){
        if (shovel) {
            SmartPool.Despawn(planted[index]);
            FloorInteractive.instance.PlantDestroy(position);
            planted.Remove(index);
            SelectShovel();
            AudioManager.instance.PlaySound(createPlantSoundEffect);
        }
    }

    public bool CreatePlant(Vector3 position, int layer){
        // Sun is deducted without a new check, since PlantButtonClick selects a slot only when
        // currentSun covers its price.
        if (currentPlantSelect != 100 && shovel == false) {
            currentSun -= plantStorageList.plant[plantSelectList[currentPlantSelect]].consumePrice;
            GameUI.instance.UpdateSunText(currentSun);
            UpdatePlantButtonStatus();

            GameObject plant = SmartPool.Spawn(plantStorageList.plant[plantSelectList[currentPlantSelect]].prefab, position, Quaternion.identity);
            plant.GetComponent<SpriteRenderer>().sortingOrder = layer;
            planted.Add(layer, plant);

            AudioManager.instance.PlaySound(createPlantSoundEffect);

            // The cooldown and the icon update still need currentPlantSelect as the slot index, so
            // it is reset to 100 only afterwards.
            GameUI.instance.PlantCooldown(currentPlantSelect, plantStorageList.plant[plantSelectList[currentPlantSelect]].cooldown);
            GameUI.instance.UpdateSelectPlantIcon(currentPlantSelect, false);
            cooldown[currentPlantSelect] = true;
            currentPlantSelect = 100;

            return true;
        }
        else {
            return false;
        }
    }
}
