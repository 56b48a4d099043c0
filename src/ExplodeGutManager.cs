/*
 * Holds a fixed pool of ExplodeGutEffect instances and the list of piece data they draw from,
 * reached through a static instance set in Awake. MakeEffects hands out the lowest-index free
 * effect, placed and activated, and GetData supplies random piece data for the effect's LoadGuts.
 * FixedUpdate separately ages usingData entries and drops them once their reserved time passes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 활성화 시 이펙트 리스트를 구축한다
/// </summary>
public class ExplodeGutManager : MonoBehaviour
{
    private static ExplodeGutManager _instance;
    [System.Serializable]
    public class ExplodeGutData
    {
        public Sprite sprite;
        public float elastic = 0.1f;
        public float weight = 1f;
    }

    public class ExplodeGutUsingData
    {
        public float activationTime;
        public float reservedTime;
        public float elapsedTime;
        public int targetIndex = -1;
    }
    public List<ExplodeGutData> data;    
    /// <summary>
    /// 기존 이펙트들
    /// </summary>
    public List<ExplodeGutEffect> effects;
    /// <summary>
    /// 중첩되어 작동하는 리스트
    /// </summary>
    public List<ExplodeGutUsingData> usingData = new List<ExplodeGutUsingData>();
    List<ExplodeGutUsingData> expiredData = new List<ExplodeGutUsingData>();
    public static ExplodeGutManager instance
    {
        get
        {
            return _instance;
        }
    }
    public int effectsMax
    {
        get
        {
            return effects.Count;
        }
    }

    private void Awake()
    {
        // The last manager to run Awake becomes the instance that effects reach through the static
        // property.
        _instance = this;
        _instance.transform.position = Vector3.zero;
        _instance.transform.localScale = Vector3.one;
    }

    void Start () {
        int i = 0;
        int n = effectsMax;
        // Records each effect's list position and starts every pooled effect inactive; isUsing
        // stays false, so all of them are available.
        for (i = 0; i < n; i++)
          {
            effects[i].indexInList = i;
            effects[i].gameObject.SetActive(false);
        }
    }
	
	void Update () {
		
	}

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so elapsedTime advances by
        // one physics step per call.
        float fTime = Time.deltaTime;

        //이펙트 진행
        foreach (var e in usingData)
        {
            e.elapsedTime += fTime;
            if (e.elapsedTime >= e.reservedTime)
            {
                // Expired entries are gathered first and removed afterwards, because removing from
                // usingData inside its own foreach would throw.
                expiredData.Add(e);
            }
        }
        if(expiredData.Count != 0){
            foreach (var index in expiredData)
            {
                var target = effects[index.targetIndex];
                usingData.Remove(index);
            }
            expiredData.Clear();
        }
        
    }

    /// <summary>
    /// 우선순위 : 순번이 낮은 순서대로
    /// </summary>
    public bool MakeEffects(Vector3 position, ref ExplodeGutEffect script)
    {
        // Takes the first effect whose isUsing is false, resets its size, marks it used and moves
        // it to position. When every effect is busy, it returns false and leaves script unchanged.
        int i = 0;
        int n = effectsMax;
        ExplodeGutEffect result = null;
        for (i = 0; i < n; i++)
        {
            if (!effects[i].isUsing)
            {
                result = effects[i];
                result.SetEffectDefault();
                break;
            }
        }
        if (result != null)
        {
            result.SetUsingState(true);
            result.transform.position = position;
            script = result;
            return true;
        }
        return false;
    }

    public ExplodeGutData GetRandomData()
    {
        // The int overload of Random.Range excludes the upper bound, so any index from 0 to
        // Count-1 can come up; data must not be empty.
        return data[Random.Range(0, data.Count)];
    }

    public void OnClickForDebug(int i)
    {
        // Test hook: 0 fires a central burst, 1 and 2 fire left and right directional shots, and 3
        // fires a vector shot; other values do nothing.
        if (i == 0)
        {
            ExplodeGutEffect exEffect = null;
            if(MakeEffects(Vector3.zero, ref exEffect))
            {
                exEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
            }
        }else if(i == 1)
        {
            ExplodeGutEffect exEffect = null;
            if (MakeEffects(Vector3.zero, ref exEffect))
            {
                exEffect.Shoot(ExplodeGutEffect.Directional.DIRECTION, UnitDirection.LEFT);
            }
        }
        else if(i == 2)
        {
            ExplodeGutEffect exEffect = null;
            if (MakeEffects(Vector3.zero, ref exEffect))
            {
                exEffect.Shoot(ExplodeGutEffect.Directional.DIRECTION, UnitDirection.RIGHT);
            }
        }
        else if(i == 3)
        {
            ExplodeGutEffect exEffect = null;
            if (MakeEffects(Vector3.zero, ref exEffect))
            {
                exEffect.Shoot(ExplodeGutEffect.Directional.VECTOR, new Vector3(1, -1, 0));
            }
        }
    }

    public List<ExplodeGutData> GetData(int count)
    {
        var result = new List<ExplodeGutData>();

        // Each draw is independent, so the same entry can appear more than once.
        for (int i =0; i < count; i++)
        {
            result.Add(GetRandomData());
        }
        return result;
    }
}
