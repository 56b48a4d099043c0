/*
 * Drives the HellTrain's Spine lamps, its ticket animation and the departing train. The animator's
 * Sell event reaches TicketEvent, which sells a ticket through the script and plays the sell
 * sound. MakeTrain spawns the train bound to the script's model.
 */
using UnityEngine;
using Spine.Unity;

public class HellTrainAnim : CreatureAnimScript {
	[SpineSlot]
	public string[] lamp;
	[SpineAttachment]
	public string[] lampAttach;

	public SkeletonAnimator skelAnimator;
	public HellTrainAnimEventHandler animHandler;

	private const string _SOUND_SRC = "creature/HellTrain/Train_";
	
	private Object _trainPrefab;
    
	private HellTrain _script;
    
	private Object _lampEffectPrefab;
	private GameObject _trainObj;
	
    private SpineOptimizerModule _module;
    public void SetScript(HellTrain s) {
	    _script = s;
	    _module = new SpineOptimizerModule(
		    animator.GetComponent<SkeletonRenderer>(),
		    _script.model,
		    1.0f
	    );
    }

    private void Update() {
	    _module?.Update();
    }
    
	public void TurnOnLamp(int idx) {
		// lamp and lampAttach are parallel arrays: idx picks both the slot and its attachment. The
		// effect is placed at the bone's x and y, used as its local position under the first
		// child.
		skelAnimator.skeleton.SetAttachment(lamp[idx], lampAttach[idx]);
		Spine.Bone b = skelAnimator.skeleton.FindSlot(lamp[idx]).Bone;
		GameObject obj = Instantiate(_lampEffectPrefab, transform.GetChild(0)) as GameObject;
		obj.transform.localPosition = new Vector3(b.x, b.y, 0);
	}

	public void TurnOffLamp(int count) {
		// Clears the first count slots. A count above the lamp total, such as 6 with 4 lamps, is
		// clamped to 4.
		if (count > lamp.Length)
			count = lamp.Length;

		for (int i = 0; i < count; ++i) {
			skelAnimator.skeleton.SetAttachment (lamp [i], null);
		}
	}

	public void GiveTicket() {
		animator.SetTrigger ("Give");
	}

	public void MakeTrain() {
		_trainObj = Instantiate (_trainPrefab) as GameObject;
        _trainObj.GetComponent<HellTrainDeparture>().Model = _script.model;
	}
	
	public bool IsTrainExisting() {
		// Unity's overloaded null check treats a destroyed object as null, so this returns false
		// once the train is gone.
		return _trainObj != null;
	}

	protected override void Awake () {
        animHandler.SetSellingEvent (TicketEvent);
        
		_trainPrefab = Resources.Load(
            "Prefabs/Unit/CreatureAnimator/HellTrain/HellTrainAndGate"
        );
		_lampEffectPrefab = Resources.Load(
			"Prefabs/Effect/Creature/HellTrainEffect/HellTrainLampEffect"
		);
    }
	
	private void TicketEvent() {
		_script.SellTicket();
        SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Sell", transform.position);
	}
}
