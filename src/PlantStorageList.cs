using UnityEngine;

/// <summary>
/// The level's plant list; the index in plant is the plant type id.
/// </summary>
[System.Serializable]
public class PlantStorageList
{
    public PlantStorage[] plant;
}

[System.Serializable]
public class PlantStorage
{
    public Sprite selectIcon;
    public int consumePrice;
    // Seconds before the bar slot can plant it again.
    public int cooldown;
    public GameObject prefab;
}
