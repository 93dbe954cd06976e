/*
 * At start, records both players' start positions and links them to the follow camera. It then
 * serves the menu actions: Tab toggles the menu and cursor lock, and other actions quit, reload
 * the active scene, return both players to their starting positions, or reload after a five-second
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject menu;
    public Player playerGregg;
    public Player playerAlice;
    public GameObject mainCam;
    public CameraFollowController camFollow;
    Vector3 greggStart, aliceStart;
    void Start()
    {
        greggStart = playerGregg.transform.position;
        aliceStart = playerAlice.transform.position;
        menu.SetActive(false);
        // The cursor starts locked with the menu hidden. MenuChangeState keeps the two in step by
        // flipping both together.
        Cursor.lockState = CursorLockMode.Locked;
        camFollow.alice = playerAlice.transform;
        camFollow.gregg = playerGregg.transform;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
            MenuChangeState();
    }
    public void MenuChangeState()
    {
        menu.SetActive(!menu.activeInHierarchy);
        if(Cursor.lockState == CursorLockMode.Locked)        
            Cursor.lockState = CursorLockMode.None;        
        else        
            Cursor.lockState = CursorLockMode.Locked;        
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    public void RestartLVL()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void LastCheckpoint()
    {
        // The only checkpoint is where both heroes stood when the level started.
        playerGregg.transform.position = greggStart;
        playerAlice.transform.position = aliceStart;
    }

    /// <summary>
    /// Only waits when run through StartCoroutine; calling it directly just creates the iterator
    /// and does nothing.
    /// </summary>
    public IEnumerator RestartLVLOnDeath()
    {
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
