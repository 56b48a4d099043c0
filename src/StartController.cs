/*
 * While the player stands in this trigger and holds E, it sets the static Check flag and loads the
 * Main scene. It then stores the player's local position in PlayerModel and shows the loading
 * image.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;


public class StartController : MonoBehaviour
{
    public GameObject player;
    /// <summary>
    /// Static, so its value outlives the scene load and is logged by Start in later instances.
    /// </summary>
    public static bool Check = false;

    public Image loadingImage;

    // Use this for initialization
    void Start()
    {
        Debug.Log("Check :" + Check);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            if (Input.GetKey (KeyCode.E)) {
                Check = true;
                Application.LoadLevel ("Main");
                PlayerModel.instance.playerSpot = player.transform.localPosition;
                loadingImage.gameObject.SetActive (true);
            
            }
        }
    }
}
