/*
 * Draws a WandApostle's laser as a LineRenderer between a start sprite and an end sprite, with
 * animated frames. SetActive shows or hides the whole beam and its sprites. While the laser is
 * enabled, Update steps through matching frames of the start sprite, end sprite and line texture
 * at fps. SetTarget moves the end sprite above the target and re-points both line ends, while
 * SetEnd only records the target.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace WhiteNightSpace
{
    public class ApostleLaser : MonoBehaviour
    {
        /// <summary>
        /// Three parallel frame arrays share one frame index, so startSprite and textures need at
        /// least as many entries as endSprite.
        /// </summary>
        [Serializable]
        public class LaserSprite
        {
            public Sprite[] startSprite;
            public Sprite[] endSprite;
            public Texture[] textures;
        }

        private bool _isEnabled;

        private bool IsEnabled => _isEnabled;

        public SpriteRenderer startSpriteRenderer;
        public SpriteRenderer endSpriteRenderer;
        public Vector3 endPositionFix;
        public LineRenderer line;
        public SpriteRenderer refSpriteRenderer;

        public LaserSprite laserSprites;

        [Range(1, 30)]
        public int fps = 30;

        private int spriteIndex;
        private float spriteElap;

        private WandApostle _aposlte;
        public WandApostle Apostle => _aposlte;

        private MovableObjectNode Movable => Apostle.movable;
        private PassageObjectModel Passage => Apostle.currentPassage;

        private UnitModel _currentTarget;

        private Transform StartPos
        {
            get
            {
                return startSpriteRenderer.transform;
            }
        }

        private Transform EndPos
        {
            get
            {
                return endSpriteRenderer.transform;
            }
        }

        public void SetWandApostle(WandApostle wa )
        {
            _aposlte = wa;
        }

        public void SetEnd(UnitModel target)
        {
            _currentTarget = target;
        }

        public void ClearTarget()
        {
            _currentTarget = null;
        }

        /// <summary>
        /// Without an assigned line, takes the LineRenderer and SpriteRenderer on this object and
        /// copies the sprite's sorting layer and order so the beam draws alongside it. The laser
        /// then stays inactive until SetActive(true).
        /// </summary>
        private void Awake()
        {
            if (line == null)
            {
                line = gameObject.GetComponent<LineRenderer>();
                refSpriteRenderer = GetComponent<SpriteRenderer>();

                line.sortingLayerID = refSpriteRenderer.sortingLayerID;
                line.sortingOrder = refSpriteRenderer.sortingOrder;

                line.enabled = false;
                endSpriteRenderer.enabled = false;
            }

            SetActive(false);
        }

        private void Update()
        {
            if (!IsEnabled) return;
            SetLaserSprite();
        }

        public void SetActive(bool state)
        {
            _isEnabled = state;
            gameObject.SetActive(state);
            startSpriteRenderer.gameObject.SetActive(state);

            endSpriteRenderer.gameObject.SetActive(state);
        }

        public void SetLaserSprite()
        {
            int fps = this.fps;

            spriteElap += Time.deltaTime;
            // Advances one frame once the elapsed time exceeds 1/fps, e.g. past about 0.033 s at
            // 30 fps. Leftover time is dropped, and the index wraps by the length of endSprite.
            if (spriteElap * fps > 1)
            {
                spriteElap = 0;
                spriteIndex = (spriteIndex + 1) % laserSprites.endSprite.Length;
                SetSprite(spriteIndex);
            }
        }

        public void SetSprite(int spriteIndex)
        {
            endSpriteRenderer.sprite = laserSprites.endSprite[spriteIndex];
            line.materials[0].mainTexture = laserSprites.textures[spriteIndex];
            startSpriteRenderer.sprite = laserSprites.startSprite[spriteIndex];
        }

        public void InitSprite()
        {
            SetSprite(0);
        }

        public void ReadyLine()
        {
            line.enabled = true;
            endSpriteRenderer.enabled = true;
        }

        /// <summary>
        /// Stores the target and, unless it is null, moves the end sprite to it and re-points both
        /// line ends. The end is raised by endPositionFix.y times the target's movable scale, so a
        /// fix of 2 at scale 1.2 raises it by 2.4.
        /// </summary>
        public void SetTarget(UnitModel target)
        {
            _currentTarget = target;
            if (target == null)
            {
                return;
            }
            Vector3 fp = target.GetCurrentViewPosition();
            fp.y = target.GetMovableNode().currentScale * endPositionFix.y + fp.y;
            endSpriteRenderer.transform.position = fp;
            line.SetPosition(0, StartPos.position);
            line.SetPosition(1, EndPos.position);
        }
    }

}
