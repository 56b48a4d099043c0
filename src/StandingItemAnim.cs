using UnityEngine;

// Token: 0x0200053E RID: 1342
public class StandingItemAnim : MonoBehaviour
{
	// Token: 0x1700037C RID: 892
	// (get) Token: 0x06002EBA RID: 11962 RVA: 0x002FA9F7 File Offset: 0x002F8BF7
	public StandingItemUnit unit
	{
		// Stays null until SetUnit is called; animator reads through it.
		get
		{
			return this._unit;
		}
	}

	// Token: 0x1700037D RID: 893
	// (get) Token: 0x06002EBB RID: 11963 RVA: 0x002FAA08 File Offset: 0x002F8C08
	public Animator animator
	{
		get
		{
			return this.unit.animTargetAnim;
		}
	}

	// Token: 0x06002EBC RID: 11964 RVA: 0x002FAA15 File Offset: 0x002F8C15
	public virtual void SetUnit(StandingItemUnit unit)
	{
		this._unit = unit;
	}

	// Token: 0x06002EBD RID: 11965 RVA: 0x002FAA1E File Offset: 0x002F8C1E
	public virtual void SetScript(StandingItemScriptBase script)
	{
		// Links both ways so the script can call back into this animator.
		this.scriptBase = script;
		script.SetAnimScript(this);
	}

	// Token: 0x06002EBE RID: 11966 RVA: 0x000270CB File Offset: 0x000252CB
	protected virtual void Start()
	{
	}

	// Token: 0x06002EBF RID: 11967 RVA: 0x000270CB File Offset: 0x000252CB
	protected virtual void Update()
	{
	}

	// Token: 0x0400495E RID: 18782
	protected StandingItemScriptBase scriptBase;

	// Token: 0x0400495F RID: 18783
	protected StandingItemUnit _unit;
}
