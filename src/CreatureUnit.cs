using UnityEngine;

public class CreatureUnit : MonoBehaviour
{
    public CreatureModel model;
    public CreatureAnimScript animTarget;
}
