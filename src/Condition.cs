/*
 * Pairs a mission condition's metadata with a progress count, current, that starts at zero; every
 * other property reads straight from metaInfo.
 */
using System;
using UnityEngine;


[System.Serializable]
public class Condition
{
  public MissionConditionTypeInfo metaInfo;
  public int current;

  public Condition()
  {
    current = 0;
  }

  /// <summary>
  /// All these getters dereference metaInfo, so it must be set before any of them is read.
  /// </summary>
  public ConditionCategory condition_Category
  {
    get
    {
      return metaInfo.condition_Category;
    }
  }
  public ConditionType condition_Type
  {
    get
    {
      return metaInfo.condition_Type;
    }
  }
  public GoalType goal_Type
  {
    get { return metaInfo.goal_Type; }
  }
  public int index
  {
    get { return metaInfo.index; }
  }
  public int goal
  {
    get { return metaInfo.goal; }
  }
  public int stat
  {
    get { return metaInfo.stat; }
  }
}
