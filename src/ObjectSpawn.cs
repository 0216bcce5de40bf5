using System.Collections;
using UnityEngine;

/// <summary>
/// Sends the level's zombies and counts their deaths; the last death wins the level.
/// </summary>
public class ObjectSpawn : MonoBehaviour
{
    public static ObjectSpawn instance;

    private int total;
    private int killed;

    [SerializeField]
    private int zombieCount;
    [SerializeField]
    private float spawnDelay;
    [SerializeField]
    private GameObject preview;
    [SerializeField]
    private GameObject[] zombiePrefabs;
    [SerializeField]
    private Transform[] spawnPoints;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void StartGame()
    {
        // Each level sends one zombie more than the one before.
        total = zombieCount + GameManager.instance.currentLevel;
        killed = 0;

        StartCoroutine(Spawn());
    }

    /// <summary>
    /// One zombie of a random kind every spawnDelay seconds, at a random lane's spawn point.
    /// </summary>
    private IEnumerator Spawn()
    {
        WaitForSeconds wait = new WaitForSeconds(spawnDelay);

        for (int i = 0; i < total; i++)
        {
            yield return wait;

            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            SmartPool.Spawn(zombiePrefabs[Random.Range(0, zombiePrefabs.Length)], spawnPoint.position, Quaternion.identity);
        }
    }

    public void ZombieDead()
    {
        killed++;
        GameUI.instance.UpdateProgressBar((float)killed / total);

        if (killed == total)
        {
            LevelManager.instance.WinGame();
        }
    }

    public void DestroyPreview()
    {
        Destroy(preview);
    }
}
