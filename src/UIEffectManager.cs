/*
 * Plays full-screen effects by pairing each ScreenEffectModule with one renderImage overlay,
 * indexed by the module's effectType cast to int. StartEffect finds a module by long id or by name
 * and claims that type's slot. It then shows the image, sets an Animator bool and passes the
 * timing to the module. EndEffect frees the slot, and FixedUpdate copies new sequence frames into
 * the image in the meantime. Start must run before any effect, because it builds the slot arrays
 * and initialises the modules; custom sprite sequences and the siren sit outside the slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ids are long so that, once boxed, they pass the o is long test in StartEffect; a boxed int id
/// would be rejected there.
/// </summary>
public static class UIEffectName
{
	public static long Blackout = 0L;

	public static long Bloody = 1L;

	public static long Noise = 2L;
}

public class UIEffectManager : MonoBehaviour
{
	public class TempException : System.Exception
	{
		public int index;

		public string lowerMessage = string.Empty;

		public TempException()
		{
		}

		public TempException(int type, string message)
		{
			index = type;
			lowerMessage = message;
		}
	}

	private static UIEffectManager _instance;

	public List<ScreenEffectModule> modules;

	public List<Image> renderImage;

	public GameObject Siren;

	/// <summary>
	/// Holds the sprite the siren image has at Awake, before any ChagneSirenSprite call;
	/// ReturnSirenSprite and OnStageStart restore it.
	/// </summary>
	private Sprite _defSprite;

	/// <summary>
	/// There is one slot per effect type. currentModuleAry holds the playing module and isUsingAry
	/// marks the slot busy, so at most one effect of each type plays at a time.
	/// </summary>
	public ScreenEffectModule[] currentModuleAry;

	public bool[] isUsingAry;

	public static UIEffectManager instance => _instance;

	private Image sirenImage => Siren.GetComponent<Image>();

	public void Awake()
	{
		_instance = this;
		_defSprite = sirenImage.sprite;
	}

	public void Start()
	{
		Siren.SetActive(false);
		foreach (Image item in renderImage)
		{
			item.enabled = false;
			Animator component = item.GetComponent<Animator>();
			component.GetBehaviour<SetParamAsDefault>().Init(component);
		}
		foreach (ScreenEffectModule module in modules)
		{
			// Each module's effectType must be a valid renderImage index and, for the three-slot
			// arrays, below 3.
			module.Init(renderImage[(int)module.effectType]);
		}
		currentModuleAry = new ScreenEffectModule[3];
		isUsingAry = new bool[3];
		for (int i = 0; i < currentModuleAry.Length; i++)
		{
			isUsingAry[i] = false;
			currentModuleAry[i] = null;
		}
	}

	public void StartCustomEffect(Sprite[] spriteSequence, int fps)
	{
		GameObject gameObject = Prefab.LoadPrefab("Effect/CustomScreenEffect");
		// With worldPositionStays false, the object keeps its local layout under the overlays'
		// parent. It is not recorded in the slot arrays, so custom effects can overlap any other
		// effect.
		gameObject.transform.SetParent(renderImage[0].transform.parent, worldPositionStays: false);
		CustomScreenEffect component = gameObject.GetComponent<CustomScreenEffect>();
		component.Init(fps, spriteSequence);
	}

	public void StartCustomEffect(Sprite[] spriteSequence, int fps, Callback effectFinishCallback)
	{
		GameObject gameObject = Prefab.LoadPrefab("Effect/CustomScreenEffect");
		gameObject.transform.SetParent(renderImage[0].transform.parent, worldPositionStays: false);
		CustomScreenEffect component = gameObject.GetComponent<CustomScreenEffect>();
		component.Init(fps, spriteSequence, effectFinishCallback);
	}

	/// <summary>
	/// SettingModule throws a TempException for an unknown module or a busy slot, and this method
	/// throws one for an argument that is neither a boxed long nor a string. All of these are
	/// caught here and only logged, so the effect is skipped. Only time[0] is passed on; further
	/// values are ignored.
	/// </summary>
	public void StartEffect(object o, params float[] time)
	{
		long id = 0L;
		string text = string.Empty;
		try
		{
			ScreenEffectModule screenEffectModule = null;
			if (o is long)
			{
				id = (long)o;
				screenEffectModule = SettingModule(id);
			}
			else if (o is string)
			{
				text = (string)o;
				screenEffectModule = SettingModule(text);
			}
			else
			{
				TempException ex = new TempException(3, "Not Acceptable Param");
				throw ex;
			}
			Image image = renderImage[(int)screenEffectModule.effectType];
			image.enabled = true;
			image.sprite = screenEffectModule.CurrentSprite;
			if (screenEffectModule.hasAnim)
			{
				Animator component = image.GetComponent<Animator>();
				// A module with its own AnimParam sets that bool. Otherwise the default parameter
				// for its type is used, and DISPLAY maps to an empty name, so it sets no
				// parameter.
				if (!screenEffectModule.useDefaultAnim)
				{
					component.SetBool(screenEffectModule.AnimParam, value: true);
				}
				else if (screenEffectModule.useDefaultAnim && GetAnimParam(screenEffectModule.effectType) != string.Empty)
				{
					component.SetBool(GetAnimParam(screenEffectModule.effectType), value: true);
				}
				screenEffectModule.anim = component;
			}
			if (time.Length != 0)
			{
				screenEffectModule.StartEffect(time[0]);
			}
			else
			{
				screenEffectModule.StartEffect();
			}
		}
		catch (TempException ex2)
		{
			Debug.Log(ex2.lowerMessage);
		}
	}

	public string GetAnimParam(UIEffectType type)
	{
		switch (type)
		{
		case UIEffectType.DISPLAY:
			return string.Empty;
		case UIEffectType.FADE:
			return "fade";
		case UIEffectType.FLASH:
			return "flash";
		default:
			return string.Empty;
		}
	}

	private ScreenEffectModule SettingModule(long id)
	{
		ScreenEffectModule module = GetModule(id);
		if (module == null)
		{
			TempException ex = new TempException(1, "Target is null");
			throw ex;
		}
		UIEffectType effectType = module.effectType;
		// For example, if a FADE module is still playing, a second FADE request throws here, and
		// the first keeps running until EndEffect(FADE) clears the slot.
		if (isUsingAry[(int)effectType])
		{
			Debug.Log((int)effectType);
			Debug.Log(currentModuleAry[(int)effectType]);
			TempException ex2 = new TempException(2, "Currently Playing Effect " + effectType);
			throw ex2;
		}
		currentModuleAry[(int)module.effectType] = module;
		isUsingAry[(int)module.effectType] = true;
		return module;
	}

	private ScreenEffectModule SettingModule(string name)
	{
		ScreenEffectModule module = GetModule(name);
		if (module == null)
		{
			TempException ex = new TempException(1, "Target is null");
			throw ex;
		}
		UIEffectType effectType = module.effectType;
		if (isUsingAry[(int)effectType])
		{
			TempException ex2 = new TempException(2, "Currently Playing Effect " + effectType);
			throw ex2;
		}
		currentModuleAry[(int)module.effectType] = module;
		isUsingAry[(int)module.effectType] = true;
		return module;
	}

	/// <summary>
	/// Hides the overlay and frees the slot; until this runs for a type, StartEffect rejects every
	/// module of that type.
	/// </summary>
	public void EndEffect(UIEffectType type)
	{
		renderImage[(int)type].enabled = false;
		currentModuleAry[(int)type] = null;
		isUsingAry[(int)type] = false;
	}

	public void FixedUpdate()
	{
		for (int i = 0; i < isUsingAry.Length; i++)
		{
			if (!isUsingAry[i])
			{
				continue;
			}
			ScreenEffectModule screenEffectModule = currentModuleAry[i];
			if (screenEffectModule == null)
			{
				Debug.Log("Check");
				continue;
			}
			if (!screenEffectModule.hasSequence)
			{
				continue;
			}
			// The flag is cleared after copying, so each frame change is written to the image
			// once.
			if (screenEffectModule.sequenceChanged)
			{
				renderImage[(int)screenEffectModule.effectType].sprite = screenEffectModule.CurrentSprite;
				screenEffectModule.sequenceChanged = false;
			}
		}
	}

	public void OnStageStart()
	{
		ReturnSirenSprite();
	}

	public void StartSiren()
	{
		if (!Siren.activeInHierarchy)
		{
			Siren.SetActive(true);
		}
		// The alarm sound plays on every call, even when the siren is already showing.
		EffectSound.instance.PlayEffectSound(EffectSoundType.ALARM, 1f);
	}

	public void EndSiren()
	{
		if (Siren.activeInHierarchy)
		{
			Siren.SetActive(false);
		}
	}

	public void ChagneSirenSprite(Sprite sprite)
	{
		sirenImage.sprite = sprite;
	}

	public void ReturnSirenSprite()
	{
		sirenImage.sprite = _defSprite;
	}

	/// <summary>
	/// Returns the first module with a matching name in list order, or null; a later duplicate is
	/// never reached.
	/// </summary>
	public ScreenEffectModule GetModule(string name)
	{
		ScreenEffectModule result = null;
		foreach (ScreenEffectModule module in modules)
		{
			if (module.name == name)
			{
				result = module;
				break;
			}
		}
		return result;
	}

	public ScreenEffectModule GetModule(long id)
	{
		ScreenEffectModule result = null;
		foreach (ScreenEffectModule module in modules)
		{
			if (module.id == id)
			{
				result = module;
				break;
			}
		}
		return result;
	}

	public void ActivateUIEffect(string targetName, float displayTime, int fps, bool useDefaultImage)
	{
		Debug.LogError("Current Blocked");
	}

	public void OnClickManual()
	{
	}
}
