/*
 * The energy panel of the day's screen. Its gauge is the EnergyGatheringScript (the slider, the
 * quota counter, its sounds and the advisor's message), readied at the stage start; the panel adds
 * the energy gathered against the day's quota (StageTypeInfo) as text, from the day's load on.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyController : MonoBehaviour
{
    public GameObject ActiveControl;
    public EnergyGatheringScript gathering;
    public Text EnergyText;

    public void OnStageStart()
    {
        gathering.Init();
        UpdateUI();
    }

    private void Update()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        float need = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
        EnergyText.text = Mathf.FloorToInt(EnergyModel.instance.GetEnergy()) + "/" + Mathf.FloorToInt(need);
    }
}
