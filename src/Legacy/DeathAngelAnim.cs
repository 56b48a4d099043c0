/*
 * Animation companion for DeathAngel, holding the inspector-set Lucifer object, audio clips and
 * siren sprite. It relays animator event numbers to the creature's SkillEffect and SkillExecute,
 * using the agent that Recover or Extinction stored. It also times a block message in unscaled
 * time, so the timer advances even at time scale zero. SetScript must run before Update, which
 * reads the creature's model.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Legacy
{
    public class DeathAngelAnim : CreatureAnimScript, IAnimatorEventCalled
    {
        [System.Serializable]
        public class UIBlock
        {
            public GameObject root;
            public Text desc;
            public Image bg;
        }

        private DeathAngel script;
        public GameObject lucifer;
        public AudioSource audioSrc;
        public AudioClip[] clips;
        public Sprite angelSiren;

        /// <summary>
        /// The message lasts blockTime seconds. Alpha rises over the first fadein seconds and falls
        /// from fadeoutStart to blockTime.
        /// </summary>
        [SerializeField]
        private float blockTime = 3.5f;
        public float fadein = 1;
        public float fadeoutStart = 1;
        public void SetScript(DeathAngel script)
        {
            this.script = script;
        }


        void Start()
        {
            lucifer.SetActive(false);
        }
        float blockElap = 0;
        bool blockEnable = false;
        void Update()
        {
            Vector3 scale = script.model.Unit.transform.localScale;
            // With the default values, alpha is 0.5 at 0.5 s and 1 at 1 s. After that it fades as
            // 1 − (t − 1) / 2.5, so it is 0.6 at 2 s.
            if (blockEnable)
            {
                blockElap += Time.unscaledDeltaTime;
                if (blockElap >= blockTime)
                {
                    blockEnable = false;
                }
                else if (blockElap <= fadein)
                {
                    var utilAlpha = Mathf.Lerp(0, 1, blockElap / fadein);
                    SetBlockUIAlpha(utilAlpha);
                }
                else if (blockElap >= fadeoutStart)
                {
                    var utilAlpha = Mathf.Lerp(0, 1, (blockElap - fadeoutStart) / (blockTime - fadeoutStart));
                    SetBlockUIAlpha(1 - utilAlpha);
                }
            }
        }

        void SetBlockUIAlpha(float val)
        {
        }

        /// <summary>
        /// Index 0 plays clip 0, and indexes 1 and 2 share clip 1. Each call restarts the fade
        /// timer.
        /// </summary>
        public void BlockUI(int index, string desc)
        {
            int dataIndex = 0;
            switch (index)
            {
                case 0:
                    dataIndex = 0;
                    break;
                case 1:
                    dataIndex = 1;
                    break;
                case 2:
                    dataIndex = 1;
                    break;
            }

            audioSrc.PlayOneShot(clips[dataIndex]);
            blockEnable = true;
            blockElap = 0;
        }

        public override void Move()
        {
            animator.SetBool("Move", true);
        }

        public override void Stop()
        {
            animator.SetBool("Move", false);
        }
        void Kill()
        {
            animator.SetInteger("Kill", 1);
        }

        void Attract()
        {
            animator.SetBool("Attract", true);
        }

        /// <summary>
        /// Hides the animator's object and shows the Lucifer object; the parameterless OnCalled
        /// swaps them back.
        /// </summary>
        public void RevealLucifer()
        {
            animator.gameObject.SetActive(false);
            lucifer.gameObject.SetActive(true);
        }

        public void OnCalled()
        {
            lucifer.SetActive(false);
            animator.gameObject.SetActive(true);
        }

        [NonSerialized]
        public bool isExtinct;
        [NonSerialized]
        public AgentModel currentAgent;
        /// <summary>
        /// Events 0 and 1 request the recover and extinct effects, and event 2 executes the chosen
        /// outcome on the stored agent.
        /// </summary>
        public void OnCalled(int i)
        {
            Debug.Log("called + " + i);
            if (i == 0)
            {
                script.SkillEffect(currentAgent, false);
            }
            else if (i == 1)
            {
                script.SkillEffect(currentAgent, true);
            }
            else if (i == 2)
            {
                script.SkillExecute(currentAgent);
            }
        }

        public void AgentReset()
        {
        }

        public void SimpleReset()
        {
        }

        public void AnimatorEventInit()
        {
        }

        public void CreatureAnimCall(int i, CreatureBase script)
        {
        }

        public void AttackCalled(int i)
        {
        }

        public void AttackDamageTimeCalled()
        {
        }

        public void SoundMake(string src)
        {
            SoundEffectPlayer.PlayOnce(src, script.model.GetCurrentViewPosition());
        }
    }
}
