/*
 * Fades in the petal sprites one after another as casting progresses and clears them on reset;
 * escape is raised through the Escape animator flag.
 */
using UnityEngine;

public class AlriuneAnim : CreatureAnimScript {
	private Alriune script;
	public SpriteRenderer[] petals;
	private static float alphaValue = 0.004285714f;
		
    public void SetScript (Alriune script) {
		this.script = script;
	}

	/// <summary>
	/// Each call adds alphaValue to the first petal still below full alpha, so the petals fill
	/// strictly in order.
	/// </summary>
	public void ProgressCasting()
	{
		if (petals [0].color.a < 1f) {
			petals [0].color += new Color (0, 0, 0, alphaValue);
		}
		else if (petals [1].color.a < 1f) {
			petals [1].color += new Color (0, 0, 0, alphaValue);
		}
		else if (petals [2].color.a < 1f) {
			petals [2].color += new Color (0, 0, 0, alphaValue);
		}
	}

	public void ResetPetals()
	{
		for (int i = 0; i < 3; ++i) {
			petals [i].color = new Color (1, 1, 1, 0);
		}
	}

	public void PlayEscapeMotion()
	{
		animator.SetBool ("Escape", true);
	}
}
