/*
 * Whenever a tentacle's Idle parameter reads -1, sets it to a random idle from 0 to 4, because the
 * integer Random.Range excludes its maximum.
 */
using UnityEngine;

public class SpiderMomTentacleControl : MonoBehaviour
{
    public Animator[] tentacles;
    
    public void Update()
    {
        foreach(Animator n in tentacles)
        {
            if(n.GetInteger("Idle") == -1)
            {
                int command = Random.Range(0, 5);
                n.SetInteger("Idle", command);
            }
        }
    }
}
