/*
 * Defines a speed buff whose MovementScale returns a fixed factor and can remove itself after a
 * lifetime, and a passage traversal with a randomly chosen left or right direction.
 */
using System;

namespace GeburahBoss
{
    public class MovementBuf : UnitBuf
    {
        private float factor = 1f;
        private float lifeTime = 1f;
        private Timer _timer = new Timer();

        /// <summary>
        /// No timer starts here, so the buff stays until it is removed, as ChaseAction does in
        /// OnEnd.
        /// </summary>
        public MovementBuf(float factor)
        {
            this.factor = factor;
            type = UnitBufType.MOVEMENT_BUF;
            duplicateType = BufDuplicateType.UNLIMIT;
        }

        public MovementBuf(float factor, float lifeTime)
        {
            this.factor = factor;
            type = UnitBufType.MOVEMENT_BUF;
            duplicateType = BufDuplicateType.UNLIMIT;
            this.lifeTime = lifeTime;
            // FixedUpdate destroys the buff once this timer reports done.
            _timer.StartTimer(lifeTime);
        }

        public override float MovementScale()
        {
            return factor;
        }

        public override void FixedUpdate()
        {
            if (_timer.started && _timer.RunTimer())
            {
                Destroy();
            }
        }
    }

    public class MovementInfo
    {
        public PassageObjectModel passage;
        public UnitDirection direction = UnitDirection.RIGHT;
        public MapNode start;
        public MapNode end;
        public bool _isInitial;
        public bool _isLast;

        public UnityEngine.Animator _startAnimator;
        public UnityEngine.Animator _endAnimator;

        public MovementInfo(PassageObjectModel passage)
        {
            this.passage = passage;
            // Random.value at or below 0.5 picks RIGHT, so each direction is about equally likely.
            direction = UnityEngine.Random.value <= 0.5f ? UnitDirection.RIGHT : UnitDirection.LEFT;

            MapNode a = null;
            MapNode b = null;
            a = passage.GetLeft();
            b = passage.GetRight();

            // Facing right runs from the passage's left node to its right node; facing left
            // reverses them.
            if (direction == UnitDirection.RIGHT)
            {
                start = a;
                end = b;
            }
            else
            {
                start = b;
                end = a;
            }
        }
    }
}
