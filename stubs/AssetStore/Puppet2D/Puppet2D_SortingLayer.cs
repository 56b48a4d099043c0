// Stand-in for Puppet2D's sorting-layer component (an asset-store package): holds whether its layer was set.
using UnityEngine;

public class Puppet2D_SortingLayer : MonoBehaviour
{
    public bool initialized;
}
