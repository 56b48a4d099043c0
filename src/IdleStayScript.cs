/*
 * Animator state behaviour that holds a controller object and defines an empty, parameterless
 * OnStateEnter.
 */
using UnityEngine;

public class IdleStayScript :  StateMachineBehaviour{

    public GameObject controller;

    public void OnStateEnter()
    {
    }

}
