/*
 * The look of an egg of the bird gathering (BirdEggObject): cracked once it has lost half its hp
 * (OnHalf), shattered when it breaks (OnDead).
 */
public class BirdEggAnim : StandingItemAnim
{
    public void OnHalf()
    {
        if (animator != null)
        {
            animator.SetBool("Half", true);
        }
    }

    public void OnDead()
    {
        if (animator != null)
        {
            animator.SetBool("Dead", true);
        }
    }
}
