/*
 * Parses comma-separated configuration text for a creature-generation action. A case-insensitive
 * "only" or "remove" token selects OnlyAction or RemoveAction. These are virtual no-ops that
 * subclasses override. Every token after the keyword is parsed as a long id. ActionData stores the
 * bound method and its boxed ids until Exectue calls it with them as a params array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreatureGenerate
{
    public class CreatureGenerateData
    {
        /// <summary>
        /// This nested delegate hides System.Action inside the class, so every Action here takes an
        /// object array.
        /// </summary>
        public delegate void Action(params object[] param);
        public class ActionData
        {
            public Action action;
            public List<object> parameters = new List<object>();
            public object returnValue;
            public void Exectue()
            {
                // The boxed long ids reach the bound method as an object array.
                action(parameters.ToArray());
            }
        }
        public ActionData commonAction = null;

        public CreatureGenerateData()
        {

        }

        public virtual void RemoveAction(params object[] ids)
        {
        }

        public virtual void OnlyAction(params object[] ids)
        {
        }

        #region delegate 설정
        public static char[] split = new char[] { ',' };
        public static string uniqueText = "unique_";
        /// <summary>
        /// When this returns false, action is still set to ONLY, so callers must check the return
        /// value before using it.
        /// </summary>
        public static bool IsCommonAction(string parsed,out GenerateCommonAction action)
        {
            var lower = parsed.ToLower();
            switch (lower)
            {
                case "only":
                    action = GenerateCommonAction.ONLY;
                    return true;
                case "remove":
                    action = GenerateCommonAction.REMOVE;
                    return true;
                default:
                    break;
            }
            action = GenerateCommonAction.ONLY;
            return false;
        }
        public static bool IsUniqueAction(string parsed)
        {
            return false;
        }

        /// <summary>
        /// false: 뒤에껄 사용하지 않음
        /// </summary>
        public bool ParseAction(ref string origin, out ActionData output)
        {
            var ary = origin.Split(split);
            bool infoParse = true;
            string infoText = origin;
            output = null;
            for (int i = 0; i < ary.Length; ++i)
            {
                GenerateCommonAction action;
                if (IsCommonAction(ary[i], out action))
                {
                    int index = origin.IndexOf(ary[i]);
                    if (index == 0)
                    {
                        infoParse = false;
                    }
                    else
                    {
                        infoText = origin.Substring(0, index);
                    }

                    switch (action)
                    {
                        case GenerateCommonAction.ONLY:
                            output = new ActionData()
                            {
                                action = OnlyAction,
                            };
                            break;
                        case GenerateCommonAction.REMOVE:
                            output = new ActionData()
                            {
                                action = RemoveAction
                            };
                            break;
                    }
                    for (int j = i + 1; j < ary.Length; ++j)
                    {
                        // A token that is not numeric makes long.Parse throw, which aborts the
                        // whole parse.
                        output.parameters.Add(long.Parse(ary[j]));
                    }
                    // Only the first keyword is used, because every later token has already been
                    // read as an id.
                    break;
                }
                if (IsUniqueAction(ary[i]))
                {
                    break;
                }
            }
            origin = infoText;
            return infoParse;
        }

        #endregion
    }
}
