/*
 * Recolours and toggles parts of a Spine skeleton through numbered stages. SlotChangeData groups
 * skeleton slots under a region name with a normal and an altered colour. ActivateParts groups
 * scene objects that switch on and off together. PlagueDoctorRegionName holds the names that
 * stages use to look up regions. SetState walks the stages from the current one up to the
 * requested one, switching part groups or tinting regions, then resets the skeleton to its setup
 * pose. Stage 0 runs InitData, which fills the colours, restores the normal colours and returns
 * every part group to its default.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WhiteNightSpace
{
    [Serializable]
    public class SlotChangeData
    {
        public string RegionName;
        public PlagueDocAnimRegion regionType;
        [SpineSlot]
        public List<string> slotList;

        /// <summary>
        /// InitData overwrites both colours: initialColor with the region's colour and alterColor
        /// with white.
        /// </summary>
        [Header("Not Apply")]
        public Color initialColor;
        public Color alterColor;
    }

    [Serializable]
    public class ActivateParts
    {
        public int index;
        public PlagueDocAnimPart part;
        public bool defaultState;
        public List<GameObject> list;

        /// <summary>
        /// Returns the group to its inspector default; InitData calls this for every group.
        /// </summary>
        public void Init()
        {
            SetState(defaultState);
        }

        public void SetState(bool state)
        {
            foreach (var obj in list)
            {
                obj.SetActive(state);
            }
        }
    }

    /// <summary>
    /// A value must equal some SlotChangeData.RegionName for a stage to tint that region; names
    /// without a match are skipped.
    /// </summary>
    public static class PlagueDoctorRegionName
    {
        public static string RightDownWing = "RightDownWing";
        public static string RightUpWing = "RightUpWing";
        public static string RightMiddleWing = "RightMiddleWing";
        public static string RightMiddleDownWing = "RightMiddleDownWing";

        public static string LeftDownWing = "LeftDownWing";
        public static string LeftUpWing = "LeftUpWing";
        public static string LeftMiddleWing = "LeftMiddleWing";
        public static string LeftMiddleDownWing = "LeftMiddleDownWing";
        public static string Coat = "Coat";
        public static string Hat = "Hat";
        public static string Head_Beak = "Head_Beak";
        public static string RightFrontWing = "RightFrontWing";
        public static string LeftFrontWing = "LeftFrontWing";
    }


    [RequireComponent(typeof(SkeletonAnimator))]
    public class PlagueDoctorSkeletonAnim : MonoBehaviour
    {
        public List<SlotChangeData> changeData;

        public List<ActivateParts> activateParts;

        private SkeletonAnimator _animator;

        /// <summary>
        /// Fetched once from the same GameObject, which RequireComponent guarantees has one.
        /// </summary>
        public SkeletonAnimator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = this.gameObject.GetComponent<SkeletonAnimator>();
                }
                return _animator;
            }
        }

        private Skeleton Skeleton
        {
            get
            {
                return Animator.skeleton;
            }
        }

        [Header("Region Color")]
        public Color wingColor;
        public Color hat_coatColor;
        public Color head_beakColor;

        private static Color WhiteColor
        {
            get
            {
                return Color.white;
            }
        }

        /// <summary>
        /// Region values not listed here fall through to the head and beak colour.
        /// </summary>
        public Color GetColorByRegion(PlagueDocAnimRegion region)
        {
            switch (region)
            {
                case PlagueDocAnimRegion.WING:
                    return wingColor;                    
                case PlagueDocAnimRegion.HAT_COAT:
                    return hat_coatColor;                
                case PlagueDocAnimRegion.HEAD_BEAK:
                default:
                    return head_beakColor;                
            }
        }

        public void Start()
        {
            
        }

        private void Update()
        {

        }

        public void InitData()
        {
            foreach (var v in changeData)
            {
                v.initialColor = GetColorByRegion(v.regionType);
                v.alterColor = WhiteColor;
            }

            // Applying the initial colour to every region clears any earlier white tint before the
            // part groups are reset.
            ExecuteData(false);

            foreach (var part in activateParts)
            {
                part.Init();
            }
        }

        public void ExecuteData(bool alter)
        {
            foreach (var v in changeData)
            {
                ExecuteData(v, alter);
            }

            // Colour changes are followed by a reset to the setup pose. The per-region overload
            // below leaves that reset to SetState.
            Skeleton.SetToSetupPose();
        }

        /// <summary>
        /// For each name, applies the altered colour to the first region with that name. Names with
        /// no matching region are ignored.
        /// </summary>
        public void ExecuteData(params string[] colorRegionName)
        {
            
            //특정 부위에 Effect
            foreach(var regionName in colorRegionName)
            {
                SlotChangeData targetRegion = null;
                foreach (var region in changeData)
                {
                    if (region.RegionName == regionName)
                    {
                        targetRegion = region;
                        break;
                    }
                }

                if (targetRegion == null)
                {
                    continue;
                }

                ExecuteData(targetRegion, true);
            }
        }

        /// <summary>
        /// Only the first group with a matching part is switched; a part with no group changes
        /// nothing.
        /// </summary>
        public void ExecuteData(PlagueDocAnimPart part, bool state)
        {
            ActivateParts target = null;
            foreach (var v in activateParts)
            {
                if (v.part == part)
                {
                    target = v;
                    break;
                }
            }

            if (target == null)
            {
                return;
            }

            target.SetState(state);
        }

        /// <summary>
        /// Highest stage applied so far. Starting at 0 makes the first SetState call begin with
        /// InitData.
        /// </summary>
        private int _currentState = 0;

        private void ExecuteData(SlotChangeData d, bool alter = true)
        {
            foreach (var str in d.slotList)
            {
                // Slots with no attachment are logged and skipped. Attachments other than region
                // and mesh keep their colour.
                Attachment attachment = Skeleton.FindSlot(str).Attachment;
                var modify = alter ? d.alterColor : d.initialColor;
                if (attachment == null)
                {
                    Debug.LogError("Failed Slot" + str);
                    continue;
                }
                if (attachment is RegionAttachment)
                {
                    RegionAttachment region = attachment as RegionAttachment;
                    region.SetColor(modify);
                    // Region attachments recompute their offsets after recolouring; mesh
                    // attachments are only recoloured.
                    region.UpdateOffset();
                    continue;
                }

                if (attachment is MeshAttachment)
                {
                    MeshAttachment region = attachment as MeshAttachment;
                    region.SetColor(modify);
                    continue;
                }
            }
        }

        public void SetState(int state)
        {
            // Asking again for the current stage does nothing, except stage 0, which always reruns
            // InitData.
            if(state == _currentState)
            {
                if(state != 0)
                {
                    return;
                }
            }

            

            PlagueDoctor.Log(state.ToString(),true);

            // Stages are cumulative, and the current one is applied again first. From stage 2,
            // SetState(5) runs stages 2, 3, 4 and 5 and leaves _currentState at 5. A state below
            // the current one runs no stage and leaves _currentState unchanged. States above 11
            // only advance the counter.
            while (_currentState <= state)
            {
                switch (_currentState)
                {
                    case 0: InitData(); break;
                    case 1:
                        ExecuteData(PlagueDocAnimPart.WING_1, true);
                        break;
                    case 2:
                        ExecuteData(PlagueDocAnimPart.WING_2, true);
                        break;
                    case 3:
                        ExecuteData(PlagueDocAnimPart.WING_3, true);
                        break;
                    case 4:
                        ExecuteData(PlagueDocAnimPart.WING_4, true);
                        break;
                    case 5:
                        ExecuteData(PlagueDocAnimPart.EFFECT_PURPLE, true);
                        break;
                    // Swaps the purple effect for the hat and whitens the coat and hat regions.
                    case 6:
                        ExecuteData(PlagueDocAnimPart.EFFECT_PURPLE, false);
                        ExecuteData(PlagueDocAnimPart.HAT, true);
                        ExecuteData(PlagueDoctorRegionName.Coat, PlagueDoctorRegionName.Hat);
                        break;
                    case 7:
                        // All ten wing regions change to the altered colour at once.
                        ExecuteData(PlagueDoctorRegionName.LeftDownWing, PlagueDoctorRegionName.LeftFrontWing, PlagueDoctorRegionName.LeftMiddleDownWing, PlagueDoctorRegionName.LeftMiddleWing, PlagueDoctorRegionName.LeftUpWing,
                            PlagueDoctorRegionName.RightDownWing, PlagueDoctorRegionName.RightFrontWing, PlagueDoctorRegionName.RightMiddleDownWing, PlagueDoctorRegionName.RightMiddleWing, PlagueDoctorRegionName.RightUpWing);
                        break;
                    case 8:
                        ExecuteData(PlagueDoctorRegionName.Head_Beak);
                        break;
                    case 9:
                        ExecuteData(PlagueDocAnimPart.EFFECT_GLOW, true);
                        break;
                    case 10:
                        // Removes the glow and the hat and shows the ring. Stage 11 then hides the
                        // head, beak and coat groups in favour of the angel group.
                        ExecuteData(PlagueDocAnimPart.EFFECT_GLOW, false);
                        ExecuteData(PlagueDocAnimPart.HAT, false);
                        ExecuteData(PlagueDocAnimPart.RING, true);
                        break;
                    case 11:
                        ExecuteData(PlagueDocAnimPart.HEAD_BEAK, false);
                        ExecuteData(PlagueDocAnimPart.COAT, false);
                        ExecuteData(PlagueDocAnimPart.ANGEL, true);
                        break;
                }

                if (_currentState == state)
                {
                    break;
                }
                
                _currentState++;
            }
            
            Skeleton.SetToSetupPose();
        }
    }
}
