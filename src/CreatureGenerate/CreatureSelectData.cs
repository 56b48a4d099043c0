/*
 * Chooses the creatures offered on one day from shared per-risk-level pools. Each of three slots
 * has a weight array indexed by RiskLevel ordinal: GetRiskLevel draws a level from it, then
 * PickCreature takes a random id of that level and deletes it from the pool so it cannot come up
 * again. An ONLY action skips the draw and returns its ids as given. A REMOVE action first deletes
 * its ids from the pools, then draws as usual. SetProb and SetActionType must be called before
 * GetCreature.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreatureGenerate
{
    public class CreatureSelectData
    {
        /// <summary>
        /// 난이도에 따른 생성 확률
        /// </summary>
        private float[] d1;
        private float[] d2;
        private float[] d3;
        /// <summary>
        /// 특수 생성 행동의 리스트
        /// </summary>
        private List<long> actionParam;
        public static float[] zeroAry = new float[] { 0,0,0,0,0 };
        public CreatureSelectData(int day)
        {
            Day = day;
        }
        public int Day
        {
            get;
            private set;
        } = 0;
        private GenerateCommonAction actionType = GenerateCommonAction.NONE;
        public void SetActionType(GenerateCommonAction action, params long[] ids)
        {
            actionType = action;
            // The ids are copied into a new list; ONLY returns them unchanged, while REMOVE
            // deletes them from the shared pools.
            actionParam = new List<long>(ids);
        }
        public void SetProb(List<float> d1, List<float> d2, List<float> d3)
        {
            // A null list stays null, which GetRiskLevel reads as a disabled slot.
            this.d1 = d1?.ToArray();
            this.d2 = d2?.ToArray();
            this.d3 = d3?.ToArray();
        }

        /// <summary>
        /// Builds running totals of the positive weights whose level still has a creature
        /// available, then picks the first total at or above a random number in [0, sum]. For
        /// example, weights {0.5, 0, 0.3} give totals {0: 0.5, 2: 0.8}, so a roll of 0.6 selects
        /// level 2. It returns false when the array is null or every usable weight is zero.
        /// </summary>
        bool GetRiskLevel(float[] d , out RiskLevel level,params RiskLevel[] reduced)
        {
            if(d == null)
            {
                level = RiskLevel.ZAYIN;
                return false;
            }
            var calcedAry = new Dictionary<int, float>();
            float calced = 0;
            for (int i = 0; i < d.Length; ++i)
            {
                var value = d[i];
                if (value <= 0)
                    continue;
                RiskLevel rl = (RiskLevel)i;
                List<long> ary = null;
                if(CreatureGenerateInfoManager.Instance.CreatureList.TryGetValue(rl , out ary))
                {
                    int cnt = ary.Count;
                    // Levels already drawn by earlier slots still have their creatures in the
                    // pool, so each draw counts against that level. A level with two creatures
                    // that both earlier slots drew has a count of 0 and is skipped.
                    foreach (var red in reduced)
                    {
                        if (red == (RiskLevel)i)
                        {
                            cnt -= 1;
                        }
                    }
                    if (cnt <= 0)
                        continue;
                }
                calced += value;
                calcedAry.Add(i, calced);
            }
            if (calced <= 0)
            {
                level = RiskLevel.ZAYIN;
                return false;
            }
            // The float overload includes both ends, so a roll equal to the sum still falls on the
            // last total.
            float rand = UnityEngine.Random.Range(0, calced);
            int rlValue = 0;
            foreach (var kv in calcedAry)
            {
                if(rand <= kv.Value)
                {
                    rlValue = kv.Key;
                    break;
                }
            }
            level = (RiskLevel)rlValue;
            return true;
        }
        /// <summary>
        /// Returns up to three distinct ids, and fewer when a slot is disabled or finds nothing. An
        /// id picked here is removed from the shared pool, which also shrinks the pool for later
        /// calls.
        /// </summary>
        public List<long> GetCreature()
        {
            List<long> returnValue = new List<long>();
            if(actionType == GenerateCommonAction.ONLY)
            {
                returnValue.AddRange(actionParam);
                return returnValue;
            }
            if (actionType == GenerateCommonAction.REMOVE)
            {
                foreach (var p in actionParam)
                {
                    var info = CreatureTypeList.instance.GetData(p);
                    if (info != null)
                    {
                        RiskLevel rLevel = info.GetRiskLevel();
                        List<long> ary = null;
                        // This deletes the id from the shared pool itself, so the exclusion also
                        // holds for later draws.
                        if (CreatureGenerateInfoManager.Instance.CreatureList.TryGetValue(rLevel, out ary))
                            ary.Remove(p);
                    }

                }
            }
            else if (d1 == null && d2 == null && d3 == null)
            {
                return returnValue;
            }
            RiskLevel target1 = RiskLevel.ZAYIN;
            RiskLevel target2 = RiskLevel.ZAYIN;
            RiskLevel target3 = RiskLevel.ZAYIN;
            // All three levels are drawn before any pick is made, so the reduced arguments stand
            // in for removals that have not happened yet.
            bool enable1 = GetRiskLevel(d1, out target1);
            var reduced = new List<RiskLevel>();
            if (enable1)
                reduced.Add(target1);
            bool enable2 = GetRiskLevel(d2, out target2, reduced.ToArray());
            if (enable2)
                reduced.Add(target2);
            bool enable3 = GetRiskLevel(d3, out target3, reduced.ToArray());
            if (enable1)
            {
                long picked = PickCreature(target1);
                if (picked != -1)
                    returnValue.Add(picked);
            }
            if (enable2)
            {
                long picked = PickCreature(target2);
                if (picked != -1)
                    returnValue.Add(picked);
            }
            if (enable3)
            {
                long picked = PickCreature(target3);
                if (picked != -1)
                    returnValue.Add(picked);
            }
            return returnValue;
        }

        long PickCreature(RiskLevel risk)
        {
            long returnValue = -1;
            List<long> ary = null;
            if (CreatureGenerateInfoManager.Instance.CreatureList.TryGetValue(risk, out ary))
            {
                // Takes a random element and deletes it by value, so one creature is never
                // returned twice.
                var pickedIndex = ary[UnityEngine.Random.Range(0, ary.Count)];
                ary.Remove(pickedIndex);
                returnValue = pickedIndex;
            }
            return returnValue;
        }
    }
}
