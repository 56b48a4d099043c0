/*
 * Lets the player buy extra stat levels for an agent across four stats, each handled by a
 * StatController with its own labels, plus and minus buttons and a per-level cost table. Init()
 * runs first to give each controller its cost table, button listeners and a back-reference, and
 * Init(data, generate) then loads the agent's levels and existing bonuses. Each accepted plus or
 * minus click updates button states and cost, and CheckCost sums the four costs into
 * CurrentAdditionalCost, while GetBonus returns the chosen bonuses. The level cap is 5, or 6 once
 * the CHOKHMAH boss mission is finished.
 */
using Customizing;
using UnityEngine;
using UnityEngine.UI;

namespace Customizing
{
    public class StatUI : MonoBehaviour
    {
        /// <summary>
        /// Entry i is the cost of raising a stat from level i to level i+1; SetCost sums these
        /// entries.
        /// </summary>
        public static int[] RCost = new int[] { 0, 1, 2, 3, 4, 6 };
        public static int[] WCost = new int[] { 0, 1, 2, 3, 4, 6 };
        public static int[] BCost = new int[] { 0, 1, 2, 3, 4, 6 };
        public static int[] PCost = new int[] { 0, 3, 6, 9, 12, 18 };
        public StatController RStat;
        public StatController WStat;
        public StatController BStat;
        public StatController PStat;

        public static int MaxStatLevel
        {
            get
            {
                if(MissionManager.instance.ExistsFinishedBossMission(SefiraEnum.CHOKHMAH))
                {
                    return 6;
                }
                else
                {
                    return 5;
                }
            }
        }

        private AgentData _currentData;
        public AgentData CurrentData { get { return _currentData; } }
        /// <summary>
        /// Sum of the four controllers' CurrentCost, refreshed by CheckCost.
        /// </summary>
        public int CurrentAdditionalCost;

        public void Init()
        {
            RStat.SetCostAry(RCost);
            WStat.SetCostAry(WCost);
            BStat.SetCostAry(BCost);
            PStat.SetCostAry(PCost);

            RStat.SetStatUI(this);
            WStat.SetStatUI(this);
            BStat.SetStatUI(this);
            PStat.SetStatUI(this);
        }

        public void Init(AgentData data, bool generate)
        {
            _currentData = data;
            RStat.Init(data.RLevel, data.statBonus.rBonus, generate);
            WStat.Init(data.WLevel, data.statBonus.wBonus, generate);
            BStat.Init(data.BLevel, data.statBonus.bBonus, generate);
            PStat.Init(data.PLevel, data.statBonus.pBonus, generate);
            // Recompute the total from the controllers' current costs.
            CheckCost();
        }

        [System.Serializable]
        public class StatController
        {
            public Text GradeText;
            public Text CostText;
            public Text PointText;
            public Button Minus;
            public Button Plus;

            /// <summary>
            /// Levels added on top of OriginalLevel; in generate mode it can go negative, lowering
            /// the stat as far as level 1.
            /// </summary>
            public int CurrentBonus;
            public int OriginalLevel;

            public int CurrentCost { get { return _currentCost; } }

            private StatUI statUI;
            private int[] costAry;
            private int _currentCost;
            public bool Generate;

            public void SetStatUI(StatUI ui)
            {
                statUI = ui;
            }

            public void ButtonSetting()
            {
                // Plus stays usable only while the total level is below MaxStatLevel.
                if (OriginalLevel + CurrentBonus >= MaxStatLevel)
                {
                    Plus.interactable = false;
                }
                else
                {
                    Plus.interactable = true;
                }
                // When generating, the total may be lowered to 1 but no further; otherwise only
                // bought levels can be removed, never going below the original level.
                if((Generate && OriginalLevel + CurrentBonus <= 1) || (!Generate && CurrentBonus == 0))
                {
                    Minus.interactable = false;
                }
                else
                {
                    Minus.interactable = true;
                }
            }

            public void SetCostAry(int[] ary)
            {
                costAry = ary;
                // Each call adds another pair of listeners to the buttons.
                InitButtonAction();
            }

            public void Init(int original, int bonus, bool generate)
            {
                OriginalLevel = original;
                CurrentBonus = bonus;
                Generate = generate;
                ButtonSetting();
                SetCost();
            }

            public void SetCost()
            {
                try
                {
                    // A stat already at the cap with no bonus costs nothing. This path shows the
                    // original grade and returns without setting PointText's text or calling
                    // CheckCost.
                    if(CurrentBonus == 0 && OriginalLevel >= MaxStatLevel)
                    {
                        _currentCost = 0;
                        CostText.text = _currentCost + string.Empty;
                        PointText.color = CustomizingWindow.CurrentWindow.Normal;
                        CostText.color = CustomizingWindow.CurrentWindow.Normal;
                        SetGradeText(OriginalLevel);
                        return;
                    }
                    int start = OriginalLevel;
                    int addition = CurrentBonus;
                    int cost = 0;
                    // Adds one table entry per bought level, starting at the original level. With
                    // original 2 and bonus 2 in RCost, the cost is RCost[2] + RCost[3] = 2 + 3 =
                    // 5; with original 1 and bonus 1 in PCost, it is 3. A negative bonus runs no
                    // iterations and costs 0.
                    for (int i = start; i < CurrentBonus + start; i++)
                    {
                        cost += costAry[i];
                    }
                    _currentCost = cost;

                    CostText.text = cost + string.Empty;
                    PointText.text = "LOB";
                    // Normal color for no change; blue whenever the bonus is nonzero, including a
                    // negative one.
                    if(CurrentBonus == 0)
                    {
                        PointText.color = CustomizingWindow.CurrentWindow.Normal;
                        CostText.color = CustomizingWindow.CurrentWindow.Normal;
                    }
                    else
                    {
                        PointText.color = CustomizingWindow.CurrentWindow.Blue;
                        CostText.color = CustomizingWindow.CurrentWindow.Blue;
                    }
                    SetGradeText(OriginalLevel + CurrentBonus);

                    //total check
                    statUI.CheckCost();
                }
                catch (System.IndexOutOfRangeException ex)
                {
                    Debug.LogError(ex);
                }
            }

            public void SetGradeText(int level)
            {
                // Level 6, reachable only when MaxStatLevel is 6, is shown as "EX"; other levels
                // use the agent grade text.
                if(level == 6)
                {
                    GradeText.text = "EX";
                }
                else
                {
                    GradeText.text = AgentModel.GetLevelGradeText(level);
                }
            }

            public void OnClickPlus()
            {
                if(OriginalLevel + CurrentBonus == MaxStatLevel)
                {
                    return;
                }
                CurrentBonus++;
                OnClickAfter();
            }

            public void OnClickMinus()
            {
                // Same test that disables the Minus button in ButtonSetting, so a click at the
                // limit changes nothing.
                if((Generate && OriginalLevel + CurrentBonus <= 1) || (!Generate && CurrentBonus == 0))
                {
                    return;
                }
                CurrentBonus--;
                OnClickAfter();
            }

            private void OnClickAfter()
            {
                // The click sound is optional: any failure reaching the audio player is ignored,
                // so the stat still updates.
                try { AgentInfoWindow.currentWindow.GetComponent<AudioClipPlayer>().OnPlayInList(1); }
                catch (System.Exception) { }
                ButtonSetting();
                SetCost();
                statUI.CheckCost();
            }

            public void InitButtonAction()
            {
                Plus.onClick.AddListener(OnClickPlus);
                Minus.onClick.AddListener(OnClickMinus);
            }
        }

        private void Update()
        {
                
        }

        private void CheckCost()
        {
            int cost = RStat.CurrentCost + WStat.CurrentCost + BStat.CurrentCost + PStat.CurrentCost;
            CurrentAdditionalCost = cost;
        }

        /// <summary>
        /// Returns the bonuses only; the cost is read separately from CurrentAdditionalCost.
        /// </summary>
        public StatBonus GetBonus()
        {
            StatBonus result = new StatBonus()
            {
                rBonus = RStat.CurrentBonus,
                wBonus = WStat.CurrentBonus,
                bBonus = BStat.CurrentBonus,
                pBonus = PStat.CurrentBonus
            };
            return result;
        }
    }
}
