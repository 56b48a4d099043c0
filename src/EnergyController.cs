/*
 * The energy panel of the day's screen. Its gauge is the EnergyGatheringScript (the slider, the
 * quota counter, its sounds and the advisor's message), readied at the stage start; the panel adds
 * the energy gathered against the day's quota (StageTypeInfo) as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyController : MonoBehaviour
{
    public GameObject ActiveControl;
    public EnergyGatheringScript gathering;
    public Text EnergyText;

    private float _need;

    public void OnStageStart()
    {
        _need = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
        gathering.Init();
        UpdateUI();
    }

    private void Update()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        EnergyText.text = Mathf.FloorToInt(EnergyModel.instance.GetEnergy()) + "/" + Mathf.FloorToInt(_need);
    }
}
