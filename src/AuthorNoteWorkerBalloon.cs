/*
 * Shows on the balloon the sprite at index id of characterSprites.
 */
using UnityEngine;

public class AuthorNoteWorkerBalloon : MonoBehaviour
{
    public Sprite[] characterSprites;
    public SpriteRenderer balloonRenderer;

    public void SetSpriteId(int id)
    {
        balloonRenderer.sprite = characterSprites[id];
    }
}
