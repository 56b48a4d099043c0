/*
 * Handles a worker's part in the armor scene: it copies the current hair sprite onto the dead-body
 * renderer and plays cut, fall and head-off sounds. The first two also place a timed visual effect
 * at the worker's position.
 */
using UnityEngine;

public class ArmorCreatureWorkerAnim : MonoBehaviour
{
	public SpriteRenderer hair;
	public SpriteRenderer deadHair;

	public void SetDeadHair()
	{
		this.deadHair.sprite = this.hair.sprite;
	}
		
	public void PlayArmorCutSound()
	{
		GameObject effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureCutEffect");
		SoundEffectPlayer.PlayOnce ("creature/ArmorCreature/Armor_Cut",
			this.gameObject.transform.position);
		// The effect gets an AutoDestroyer with a 5-second destroyTime.
		AutoDestroyer destroyer = effect.AddComponent<AutoDestroyer> ();
		destroyer.destroyTime = 5.0f;
		effect.transform.localPosition = this.gameObject.transform.position;
	}

	public void PlayArmorDownSound()
	{
		SoundEffectPlayer.PlayOnce ("creature/ArmorCreature/Armor_Down",
			this.gameObject.transform.position);
		GameObject effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureFloorBlood");
		// The blood sits 0.75 below the worker and 100 further along z; the negative y scale flips
		// it vertically and halves its size.
		effect.transform.localPosition = this.gameObject.transform.position + new Vector3(0, -0.75f, 100);
		effect.transform.localScale = new Vector3 (0.5f, -0.5f, 1);
		AutoDestroyer destroyer = effect.AddComponent<AutoDestroyer> ();
		destroyer.destroyTime = 3.0f;
	}

	public void PlayArmorHeadOffSound()
	{
		SoundEffectPlayer.PlayOnce ("creature/ArmorCreature/Armor_HeadOff",
			this.gameObject.transform.position);
	}
}
