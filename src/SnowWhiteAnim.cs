/*
 * Swaps the dress sprite between its default and rooted versions and, on return, reactivates the
 * animator's GameObject.
 */
using UnityEngine;

public class SnowWhiteAnim : CreatureAnimScript
{
    public Animator teleportEffect;

    public GameObject attackEffectPrefab;
    public SpriteRenderer dressRenderer;
    public Sprite dressDefault;
    public Sprite dressRooted;

    public void ChangeDressToDefault()
    {
        dressRenderer.sprite = dressDefault;
    }

    public void ChangeDressToRooted()
    {
        dressRenderer.sprite = dressRooted;
    }

    public void OnReturned()
    {
        animator.gameObject.SetActive(true);
    }
}
