/*
 * Bobs the kit body on a sine of elapsed time, half a unit each way, while the kit is not
 * equipped. It hides the body on equip and restores it on return.
 */
using UnityEngine;

public class KitEquipCreatureAnim : CreatureAnimScript {
    public GameObject kitBody;
    private bool _activated = true;
    private Vector3 _bodyOriginPosition;
    private float _elapsedTime;

    private void Start() {
        _bodyOriginPosition = kitBody.transform.localPosition;
        // A random start phase between 0 and 10π puts separate instances at different points of
        // the bob.
        _elapsedTime = Random.Range(0, 2 * Mathf.PI * 5);
    }

    public void OnEquip() {
        _activated = false;
        kitBody.SetActive(false);
    }

    public void OnReturn() {
        _activated = true;
        kitBody.SetActive(true);
        // Repositions the body at once, because Update skipped it while it was hidden.
        UpdateBodyPosition();
    }
    
    private void Update() {
        _elapsedTime += Time.deltaTime;
        UpdateBodyPosition();
    }

    private void UpdateBodyPosition() {
        if (_activated) {
            kitBody.transform.localPosition = _bodyOriginPosition + new Vector3(0, Mathf.Sin(_elapsedTime) / 2, 0);
        }
    }
}
