/*
 * A particle that flies from a start point to Binah's heart follower over arriveTime seconds, then
 * tells the core it arrived and destroys itself. Init must run first, because it parents the
 * object to the effect layer and starts the unscaled timer that Update relies on.
 */
namespace BinahBoss
{
    using UnityEngine;

    public class BinahOverloadClearParticle : MonoBehaviour
    {
        public BinahCoreScript binah;
        public AnimationCurve curve;
        public CreatureModel invokedCreature;
        public OverloadType overloadType;
        public Vector3 startPosition = Vector3.zero;
        public float arriveTime = 3f;
        private UnscaledTimer _lifeTime = new UnscaledTimer();
        /// <summary>
        /// This is read every frame, so the particle homes in on the heart follower even while that
        /// follower moves.
        /// </summary>
        private Vector3 DestPos => binah.AnimScript.HeartFollower.transform.position;
        public void Init(BinahCoreScript binah, Vector3 start, OverloadType overloadType)
        {
            this.binah = binah;
            this.transform.SetParent(EffectLayer.currentLayer.transform);
            this.transform.localScale = Vector3.one;
            startPosition = start;
            _lifeTime.StartTimer(arriveTime);
            this.transform.position = startPosition;
            this.overloadType = overloadType;
        }

        public void Update()
        {
            if (_lifeTime.started)
            {
                // The curve maps timer progress to the Lerp factor, so it sets the easing of the
                // flight.
                var d = curve.Evaluate(_lifeTime.Rate);
                var pos = Vector3.Lerp(startPosition, DestPos, d);
                this.transform.position = pos;
                if (_lifeTime.RunTimer())
                {
                    binah.OnParticleArrived(this);
                    Destroy(gameObject);
                }
            }
        }
    }
}
