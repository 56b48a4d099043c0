/*
 * Connects a Sakura creature's logic to its animator. The logic calls OnHealStart,
 * OnSacrificeStart and UpdateAnim to set animator parameters. Animation events come back as
 * numbered OnCalled codes that call into the logic or play a sound. SetScript must run first: it
 * stores the logic object and resets the animator to phase 3 with healing and sacrifice cleared.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SakuraAnim : CreatureAnimEventCalled
{
    private const string _sound_cast = "cast";
    private const string _sound_skill = "skill";
    private const string _sound_kill1 = "kill1";
    private const string _sound_kill2 = "kill2";
    private Sakura script;
    public SpineOptimizerModule _module;

    public void SetScript(Sakura script)
    {
        this.script = script;
        Init();
    }
    public void Init()
    {
        this.animator.SetInteger("Phase", 3);
        this.animator.ResetTrigger("Sacrifice");
        this.animator.SetBool("Healing", false);
        this.animator.SetBool("Sacrificed", false);
    }
    public void OnHealStart()
    {
        this.animator.SetBool("Healing", true);
    }
    void Heal()
    {
        script.Heal();
    }
    void HealEnd()
    {
        // Sacrificed is cleared here and not in SacrificeEnd, so the flag set by OnSacrificeStart
        // stays on until a heal-end event arrives.
        animator.SetBool("Sacrificed", false);
        animator.SetBool("Healing", false);
        script.OnHealEnd();
    }
    public void OnSacrificeStart()
    {
        animator.SetTrigger("Sacrifice");
        animator.SetBool("Sacrificed", true);
    }
    void SacrificeEnd()
    {
        script.OnSacrificeEnd();
    }
    public void UpdateAnim(int phase)
    {
        this.animator.SetInteger("Phase", phase);
    }
    public bool IsHealing()
    {
        return this.animator.GetBool("Healing");
    }

    /// <summary>
    /// 딕셔너리의 키로 사운드 소스 URL을 받아옵니다.
    /// </summary>
    string GetSoundSrc(string key)
    {
        string src = string.Empty;
        // With no script there is no sound table, so an empty source is returned and MakeSound
        // stops before it touches script.model.
        if (script == null)
            return src;
        if (!script.model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            // A failed lookup is reset to Empty, so MakeSound only has to compare against
            // string.Empty.
            src = string.Empty;
        }
        return src;
    }
    /// <summary>
    /// 키로 사운드를 재생합니다.
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    SoundEffectPlayer MakeSound(string src)
    {
        string url = GetSoundSrc(src);
        if (url == string.Empty)
            return null;

        SoundEffectPlayer ep = SoundEffectPlayer.PlayOnce(url, script.model.Unit.transform.position);
        return ep;
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Codes 0 to 2 drive the heal and sacrifice callbacks. Codes 10 to 13 only play a sound
        // and discard the returned player.
        switch (i)
        {
            case 0:
                Heal();
                break;
            case 1:
                HealEnd();
                break;
            case 2:
                SacrificeEnd();
                break;
            case 10:
                MakeSound(_sound_cast);
                break;
            case 11:
                MakeSound(_sound_skill);
                break;
            case 12:
                MakeSound(_sound_kill1);
                break;
            case 13:
                MakeSound(_sound_kill2);
                break;
        }
    }
}
