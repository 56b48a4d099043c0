/*
 * Pages through tutorial images with the left and right arrow keys while its object is active, and
 * labels the page as current over total. Start hides it at once, so it stays hidden until
 * activated elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class FestivalTutorial : MonoBehaviour
{
    public Sprite[] sprites;
    public int index;
    public Image imgRenderer;
    public Text text;

    public void Start()
    {
        this.gameObject.SetActive(false);
    }

    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MovePrev();
        }
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveNext();
        }

        text.text = string.Format("{0} / {1}", index + 1, sprites.Length);
    }

    public void MoveNext()
    {
        // Right on the last page closes the tutorial instead of wrapping, and the index stays
        // where it was.
        if(index == sprites.Length-1)
        {
            Close();
            return;
        }
        index++;
        imgRenderer.sprite = sprites[index];
    }

    public void MovePrev()
    {
        // Left on the first page does nothing.
        if (index == 0)
            return;
        index--;
        imgRenderer.sprite = sprites[index];
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
