using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;

public class PostEndingCanvas : MonoBehaviour
{
    public VideoPlayer vp;
    public AudioSource audioSource;
    public RawImage img;

    private MovieTexture mt1;

    private bool _playing;
    private bool _end;

    // Start is called before the first frame update
    private void Awake()
    {
        // The video renders to the main camera, so a main camera must exist when Awake runs.
        this.vp.targetCamera = Camera.main;
    }

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The title scene loads once the video has played and is no longer playing. _end makes sure the load is
        // asked for only once, even in the frame it is requested.
        if (vp.isPlaying)
            _playing = true;
        if (_playing && !vp.isPlaying && !_end)
        {
            SceneManager.LoadScene("AlterTitleScene");
            _end = true;
        }
    }
}
