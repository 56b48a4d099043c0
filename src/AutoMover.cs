/*
 * Scrolls a RectTransform upward with x held at 0, by sensi × 0.01 each frame (0.05 at the default
 * 5). On any key it loads the alternate or normal title scene depending on trueEndingDone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoMover : MonoBehaviour {
    public RectTransform rect;
    public float sensi = 5f;
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y + sensi * 0.01f);

        if (Input.anyKeyDown)
        {
            if (GlobalEtcDataModel.instance.trueEndingDone)
                SceneManager.LoadSceneAsync("AlterTitleScene");
            else
                SceneManager.LoadSceneAsync("NewTitleScene");
        }
    }
}
