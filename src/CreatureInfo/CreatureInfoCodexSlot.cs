/*
 * Codex tile that shows a creature type's code id and portrait, with both frames tinted by its
 * risk level. Pointer enter, click and exit go to the codex singleton, and enter and click also
 * play a sound through the current window. Init must run first, or the handlers pass a null type
 * info.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoCodexSlot : MonoBehaviour
    {
        public Image Frame;
        public Image TitleFrame;
        public Image Portrait;
        public Text Text;

        private CreatureObserveInfoModel observeInfo;
        private CreatureTypeInfo typeInfo;

        void Start()
        {
        }

        void Update()
        {
        }

        public void Init(CreatureTypeInfo typeInfo, CreatureObserveInfoModel observeInfo)
        {
            this.typeInfo = typeInfo;
            this.observeInfo = observeInfo;
            Color color = CreatureInfoCodex.Codex.GetRiskLevelColor(typeInfo.GetRiskLevel());
            // Both frames share the risk-level colour.
            Frame.color = TitleFrame.color = color;
            Text.text = typeInfo.codeId;
            Portrait.sprite = Add_On.GetPortrait(typeInfo.portraitSrcForcely);
        }
        public void OnPointerEnter()
        {
            CreatureInfoCodex.Codex.OnOeverlayEnter(typeInfo);
            // Hovering plays the Click list entry; clicking plays the Type entry instead.
            CreatureInfoWindow.CurrentWindow.audioClipPlayer.OnPlayInList((int)SFXType.Click);
        }
        public void OnPointerClick()
        {
            CreatureInfoCodex.Codex.OnClickCodexUnit(typeInfo);
            CreatureInfoWindow.CurrentWindow.audioClipPlayer.OnPlayInList((int)SFXType.Type);
        }
        public void OnPointerExit()
        {
            // Leaving plays no sound.
            CreatureInfoCodex.Codex.OnOverlayExit();
        }
    }
}
