/*
 * Serializable recoil effect for interface elements, holding a RectTransform and start position.
 */
using UnityEngine;
[System.Serializable]
public class RecoilEffectUI : RecoilEffect {
	public RectTransform rect;
	public Vector3 startPos;
	public RecoilEffectUI() {
		targetTransform = rect;
	}
}
