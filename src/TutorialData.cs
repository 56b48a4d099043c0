/*
 * Holds tutorial narration as steps, each a list of nodes keyed by idx. TutorialDataLoader fills
 * it, and Tutorial.StartTutorial looks up a step by GlobalGameManager.tutorialStep and then a node
 * by its Order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialData
{
    public class TutorialStep
    {

        private int _step = 1;

        private List<TutorialNode> _nodes = new List<TutorialNode>();

        public int Step
        {
            get { return _step; }
        }

        public void Init(int step, List<TutorialNode> nodes)
        {
            _step = step;
            _nodes = nodes;
        }

        public List<TutorialNode> GetTutorialNodes()
        {
            return _nodes;
        }

        /// <summary>
        /// Linear search where the first node with a matching idx wins; null means no text for that
        /// Order.
        /// </summary>
        public TutorialNode GetTutorialNodeByIdx(int idx)
        {
            foreach (var node in _nodes)
            {
                if (node.Idx == idx)
                {
                    return node;
                }
            }

            return null;
        }
    }

    public class TutorialNode
    {
        // element index --> matching to target
        private int idx;

        private string data = string.Empty;

        public string Data
        {
            get { return data; }
        }

        public int Idx
        {
            get { return idx; }
        }
        
        public void Init(int idx, string data)
        {
            this.idx = idx;
            this.data = data;
        }
    }
    
    private List<TutorialStep> steps  = new List<TutorialStep>();
    
    /// <summary>
    /// Clear empties the list held before, and then the passed list itself is kept rather than
    /// copied.
    /// </summary>
    public void Init(List<TutorialStep> steps)
    {
        this.steps.Clear();
        this.steps = steps;
    }

    /// <summary>
    /// Duplicate step numbers resolve to the first one loaded.
    /// </summary>
    public TutorialStep GetTutorialByStep(int index)
    {
        foreach (var step in steps)
        {
            if (step.Step == index)
            {
                return step;
            }
        }
        return null;
    }
}
