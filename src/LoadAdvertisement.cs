/*
 * Shows a percentage loader when loading is set, then loads scene 1, trying a full-screen ad first
 * whenever a network is reachable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadAdvertisement : MonoBehaviour {
    [SerializeField] private bool loading = false;
    [SerializeField] private Text loadingText;
    [SerializeField] private float fakeTimeAmount;

    private void Awake(){
        if (loading) {
            StartCoroutine(LoadingFake());
        }
    }

    public void LoadSceneAndShowAdvertisement(int index){
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            SceneManager.LoadScene(index);
        }
        else {
            // Any exception from the ad call is swallowed, and the finally block loads the scene
            // either way.
            try {
                MyAdvertisement.ShowFullNormal();
            }
            catch {
            }
            finally {
                SceneManager.LoadScene(index);
            }
        }
    }

    private IEnumerator LoadingFake(){
        // Each of the 100 steps waits fakeTimeAmount / 100 seconds, so 3 seconds gives 0.03 s per
        // percent.
        WaitForSeconds wait = new WaitForSeconds(fakeTimeAmount / 100);
        for (int i = 1; i <= 100; i++) {
            loadingText.text = i.ToString() + "%";
            yield return wait;
        }
        LoadSceneAndShowAdvertisement(1);
    }
}
