/*
 * Randomizes Animator parameters when an animator state is entered or exited. Each entry in the
 * enter and exit lists names one parameter. Integers get a value from min to max inclusive, floats
 * a value between min and max, and booleans become true with probability trueProb.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class ParamRandomSetter : StateMachineBehaviour
{
    [Serializable]
    public class IntParamData
    {
        public string paramName;
        public int min;
        public int max;
    }

    [Serializable]
    public class FloatParamData
    {
        public string paramName;
        public float min;
        public float max;
    }

    [Serializable]
    public class BoolParamData
    {
        public string paramName;
        public float trueProb;
    }

    public List<IntParamData> onStateEnterInt;
    public List<IntParamData> onStateExitInt;
    public List<IntParamData> onStateMoveInt;

    public List<FloatParamData> onStateEnterFloat;
    public List<FloatParamData> onStateExitFloat;
    public List<FloatParamData> onStateMoveFloat;
    
    public List<BoolParamData> onStateEnterBool;
    public List<BoolParamData> onStateExitBool;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var data in this.onStateEnterInt)
        {
            var min = data.min;
            var max = data.max;
            // Integer Range excludes its upper bound, so max + 1 makes max reachable: min 1 and
            // max 3 give 1, 2 or 3.
            int result = UnityEngine.Random.Range(min, max+1);
            animator.SetInteger(data.paramName, result);
        }
        
        foreach (var data in this.onStateEnterFloat)
        {
            var min = data.min;
            var max = data.max;
            // Float Range includes both ends, so no + 1 is needed here.
            float result = UnityEngine.Random.Range(min, max);
            animator.SetFloat(data.paramName, result);
        }

        foreach (var data in this.onStateEnterBool)
        {
            // Random.value is at least 0, so a trueProb of 0 always gives false, and 0.25 gives
            // true about a quarter of the time.
            bool result = UnityEngine.Random.value < data.trueProb;
            animator.SetBool(data.paramName, result);
        }
    }
    
    /// <summary>
    /// Mirrors OnStateEnter, using the exit lists.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var data in this.onStateExitInt)
        {
            var min = data.min;
            var max = data.max;
            int result = UnityEngine.Random.Range(min, max+1);
            animator.SetInteger(data.paramName, result);
        }
        
        foreach (var data in this.onStateExitFloat)
        {
            var min = data.min;
            var max = data.max;
            float result = UnityEngine.Random.Range(min, max);
            animator.SetFloat(data.paramName, result);
        }
        
        foreach (var data in this.onStateExitBool)
        {
            bool result = UnityEngine.Random.value < data.trueProb;
            animator.SetBool(data.paramName, result);
        }
    }
}
