/*
 * The energy gauge of the day's screen: the energy gathered against the day's quota
 * (StageTypeInfo), as a fill and as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyController : MonoBehaviour
{
    public GameObject ActiveControl;
    public Image EnergyFill;
    public Text EnergyText;

    private float _need;

    public float Rate
    {
        get { return _need <= 0f ? 0f : Mathf.Clamp01(EnergyModel.instance.GetEnergy() / _need); }
    }

    public void OnStageStart()
    {
        _need = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
        UpdateUI();
    }

    private void Update()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        EnergyFill.fillAmount = Rate;
        EnergyText.text = Mathf.FloorToInt(EnergyModel.instance.GetEnergy()) + "/" + Mathf.FloorToInt(_need);
    }
}
