/*
 * Holds an energy text and count; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCurrentEnergy : MonoBehaviour
{
    public Text CurEnergy;
    public int leftEnergy;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
