using UnityEngine;

/// <summary>
/// Shows and hides a window: Show activates the object and sets the animator's Show flag, Hide
/// clears the flag and deactivates the object.
/// </summary>
public class UIController : MonoBehaviour
{
    public Animator animator;

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (animator != null)
        {
            animator.SetBool("Show", true);
        }
    }

    public virtual void Hide()
    {
        if (animator != null)
        {
            animator.SetBool("Show", false);
        }
        gameObject.SetActive(false);
    }
}
