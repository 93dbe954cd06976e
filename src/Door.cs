/*
 * Handles a player using a door. A locked door only plays a locked sound, a scene-changing door
 * loads another scene, and any other door moves one or both players to a linked exit door. A scene
 * change can require both players to stand within a set distance of each other; otherwise it
 * sounds locked and nothing loads.
 */
using UnityEngine;
using MyBox;

public class Door : MonoBehaviour {
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] doorLocked;
    [SerializeField]
    private AudioClip[] openSound;
    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private bool isSceneChanger;
    [ConditionalField("isSceneChanger", false)]
    [SerializeField]
    private string sceneName;
    [ConditionalField("isSceneChanger", false)]
    [SerializeField]
    private bool requiresBoth;
    [ConditionalField("requiresBoth", false)]
    [SerializeField]
    private float dist;
    [ConditionalField("isSceneChanger", true)]
    [SerializeField]
    private Door exitDoor;
    [ConditionalField("isSceneChanger", true)]
    [SerializeField]
    private bool teleportsBothPlayers;
    public bool isLocked;
	public void Open(GameObject player) {
        if (isLocked) {
            Helper.PlayRandomSound(audioSource, doorLocked);
            return;
        }
        if (isSceneChanger) {
            if (requiresBoth) {
                // Both players must be within dist of each other. If they are farther apart, the
                // door plays the locked sound and the scene does not change.
                if (dist >= Vector3.Distance(gameManager.playerAlice.transform.position, gameManager.playerGregg.transform.position)){
                    Helper.PlayRandomSound(audioSource, openSound);
                    UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
                }
                else
                    Helper.PlayRandomSound(audioSource, doorLocked);
            }
            else {
                Helper.PlayRandomSound(audioSource, openSound);
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            }
        }
        else {
            if (teleportsBothPlayers) {
                Helper.PlayRandomSound(audioSource, openSound);
                // The chained assignment puts both players on the exit door's position, whichever
                // player opened it.
                gameManager.playerAlice.transform.position = gameManager.playerGregg.transform.position = exitDoor.transform.position;
            }
            else {
                Helper.PlayRandomSound(audioSource, openSound);
                // Only the player passed in is moved. InteractAbility passes its own player object
                // here.
                player.transform.position = exitDoor.transform.position;
            }
        }
    }
}
