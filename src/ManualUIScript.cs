/*
 * Opens or closes a manual panel by animator flag and shows one page image at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManualUIScript : MonoBehaviour {

	public Image[] page;
	public Animator manualAnim;
	public int current;

	public void OnClick()
	{
        manualAnim.SetBool("Open", !manualAnim.GetBool("Open"));

        
    }

	public void OnPageClick(int index)
	{
		// Clicking the page that is already visible does nothing.
		if (current != index) {			
			page[current].gameObject.SetActive (false);
			page[index].gameObject.SetActive (true);
			current = index;
		}


	}
}
