/*
 * Maps between text names of gift attachment regions, the EGOgiftAttachRegion values, and the slot
 * and attach names used on a character body. GetRegion and ParseRegion read the same thirteen
 * snake-case names through two lazily built name-to-index tables and switch on the index.
 * GetRegionKey then turns a region into its slot and attach strings. Several regions share one
 * body name, so a round trip from name to region to key loses which of them it was. EgoRequire
 * sits alongside as a plain requirement type-and-value pair.
 */
using System.Collections.Generic;
using UnityEngine;

//요구사항
public class EgoRequire
{
    public EgoRequireType type; //요구사항의 타입
    public int value;           //요구사항의 수치

}

public static class EGOGiftRegionKey
{
    /// <summary>
    /// Built on the first GetRegion call with a non-null name and reused afterwards. The number is
    /// only a case label for the switch below.
    /// </summary>
    private static Dictionary<string, int> _getRegionIndex;
    /// <summary>
    /// Holds the same entries as _getRegionIndex but is kept separate and built on the first
    /// ParseRegion call.
    /// </summary>
    private static Dictionary<string, int> _parseRegionIndex;

    public static string[] region = new string[]
 {
  "head",
  "eye",
  "mouth",
  "hair",
  "righthand",
  "body_up",
  "lefthand",
  "back",
 };

    /// <summary>
    /// Body names handed out by GetRegionKey. back and body_up both hold "Body", so BACK, BACK2,
    /// BODY_UP and RIBBORN all land on the same body part.
    /// </summary>
    public static string head = "Head";
    public static string face = "Face";
    public static string eye = "Eye";
    public static string mouth = "Mouth";
    public static string hair = "HairFront";
    public static string righthand = "R hand";
    public static string body_up = "Body";
    public static string lefthand = "L hand";
    public static string back = "Body";

    /// <summary>
    /// Lookup is exact and case-sensitive: "right_hand" finds index 3 and returns RIGHTHAND, while
    /// "Head" or "Right_Hand" misses.
    /// </summary>
    public static EGOgiftAttachRegion GetRegion(string name)
    {
        if (name != null)
        {
            int num;
            if (_getRegionIndex == null)
            {
                // The capacity of thirteen matches the entries added, so the table never has to
                // grow.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add("head", 0);
                dictionary.Add("mouth", 1);
                dictionary.Add("eye", 2);
                dictionary.Add("right_hand", 3);
                dictionary.Add("body_up", 4);
                dictionary.Add("left_hand", 5);
                dictionary.Add("right_cheek", 6);
                dictionary.Add("face", 7);
                dictionary.Add("back", 8);
                dictionary.Add("back2", 9);
                dictionary.Add("headback", 10);
                dictionary.Add("ribborn", 11);
                dictionary.Add("hair", 12);
                _getRegionIndex = dictionary;
            }
            if (_getRegionIndex.TryGetValue(name, out num))
            {
                // The switch turns the index back into the enum value. An index added to the table
                // without a case here would fall through to HEAD.
                switch (num)
                {
                    case 0:
                            return EGOgiftAttachRegion.HEAD;
                    case 1:
                            return EGOgiftAttachRegion.MOUTH;
                    case 2:
                            return EGOgiftAttachRegion.EYE;
                    case 3:
                            return EGOgiftAttachRegion.RIGHTHAND;
                    case 4:
                            return EGOgiftAttachRegion.BODY_UP;
                    case 5:
                            return EGOgiftAttachRegion.LEFTHAND;
                    case 6:
                            return EGOgiftAttachRegion.RIGHTCHEEK;
                    case 7:
                            return EGOgiftAttachRegion.FACE;
                    case 8:
                            return EGOgiftAttachRegion.BACK;
                    case 9:
                            return EGOgiftAttachRegion.BACK2;
                    case 10:
                            return EGOgiftAttachRegion.HEADBACK;
                    case 11:
                            return EGOgiftAttachRegion.RIBBORN;
                    case 12:
                            return EGOgiftAttachRegion.HAIR;
                }
            }
        }
        // Null names, unknown names and indexes without a case all return HEAD, so a caller cannot
        // tell a bad name from "head". ParseRegion reports that difference.
        return EGOgiftAttachRegion.HEAD;
    }

    /// <summary>
    /// Reads the same name table as GetRegion, but returns false instead of a fallback value.
    /// </summary>
    public static bool ParseRegion(string name, out EGOgiftAttachRegion region)
    {
        if (name != null)
        {
            int num;
            if (_parseRegionIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add("head", 0);
                dictionary.Add("mouth", 1);
                dictionary.Add("eye", 2);
                dictionary.Add("right_hand", 3);
                dictionary.Add("body_up", 4);
                dictionary.Add("left_hand", 5);
                dictionary.Add("right_cheek", 6);
                dictionary.Add("face", 7);
                dictionary.Add("back", 8);
                dictionary.Add("back2", 9);
                dictionary.Add("headback", 10);
                dictionary.Add("ribborn", 11);
                dictionary.Add("hair", 12);
                _parseRegionIndex = dictionary;
            }
            if (_parseRegionIndex.TryGetValue(name, out num))
            {
                switch (num)
                {
                    case 0:
                        region = EGOgiftAttachRegion.HEAD;
                        return true;
                    case 1:
                        region = EGOgiftAttachRegion.MOUTH;
                        return true;
                    case 2:
                        region = EGOgiftAttachRegion.EYE;
                        return true;
                    case 3:
                        region = EGOgiftAttachRegion.RIGHTHAND;
                        return true;
                    case 4:
                        region = EGOgiftAttachRegion.BODY_UP;
                        return true;
                    case 5:
                        region = EGOgiftAttachRegion.LEFTHAND;
                        return true;
                    case 6:
                        region = EGOgiftAttachRegion.RIGHTCHEEK;
                        return true;
                    case 7:
                        region = EGOgiftAttachRegion.FACE;
                        return true;
                    case 8:
                        region = EGOgiftAttachRegion.BACK;
                        return true;
                    case 9:
                        region = EGOgiftAttachRegion.BACK2;
                        return true;
                    case 10:
                        region = EGOgiftAttachRegion.HEADBACK;
                        return true;
                    case 11:
                        region = EGOgiftAttachRegion.RIBBORN;
                        return true;
                    case 12:
                        region = EGOgiftAttachRegion.HAIR;
                        return true;
                }
            }
        }
        // On failure, region is still set (to EYE) because an out parameter must be assigned.
        // Callers should go by the return value, not by region.
        region = EGOgiftAttachRegion.EYE;
        return false;
    }

    /// <summary>
    /// slot and attach always receive the same string. The method returns true for every listed
    /// region, and false with empty strings for any other value.
    /// </summary>
    public static bool GetRegionKey(EGOgiftAttachRegion region, out string slot, out string attach)
    {
        switch (region)
        {
            case EGOgiftAttachRegion.HEAD:
                slot= head;
                attach = head;
                //머리
                return true;
            case EGOgiftAttachRegion.EYE:
                slot= eye;
                attach = eye;
                //눈
                return true;
            case EGOgiftAttachRegion.MOUTH:
                slot= mouth;
                attach = mouth;
                //입
                return true;
            case EGOgiftAttachRegion.HAIR:
                slot= hair;
                attach = hair;
                //머리옆
                return true;
            case EGOgiftAttachRegion.RIGHTHAND:
                slot= righthand;
                attach = righthand;
                //오른손
                return true;
            case EGOgiftAttachRegion.BODY_UP:
                slot= body_up;
                attach = body_up;
                //몸통
                return true;
            case EGOgiftAttachRegion.LEFTHAND:
                slot= lefthand;
                attach = lefthand;
                //왼손
                return true;
            // RIGHTCHEEK reuses the mouth names, so it attaches where MOUTH does.
            case EGOgiftAttachRegion.RIGHTCHEEK:
                slot= mouth;
                attach = mouth;
                return true;
            case EGOgiftAttachRegion.FACE:
                slot= face;
                attach = face;
                //이마 이펙트
                return true;
            case EGOgiftAttachRegion.BACK:
                slot= back;
                attach = back;
                //등
                return true;
            // BACK2 resolves exactly like BACK, to "Body".
            case EGOgiftAttachRegion.BACK2:
                slot= back;
                attach = back;
                //등
                return true;//상동
            // HEADBACK reuses the head names, so only the region value tells it apart from HEAD.
            case EGOgiftAttachRegion.HEADBACK:
                slot= head;
                attach = head;
                //머리 뒤
                return true;
            // RIBBORN attaches to the body, the same as BODY_UP.
            case EGOgiftAttachRegion.RIBBORN:
                slot= body_up;
                attach = body_up;
                //리본
                return true;
            // Reached by any region value not listed above; both outputs become empty strings.
            default:
                slot = attach= string.Empty;
                return false;

        }
	}
} 
