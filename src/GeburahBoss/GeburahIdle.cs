/*
 * Makes the boss stand still for a set time, optionally in a groggy pose. It ends early when a
 * unit comes near, unless it is groggy or was built with nearClose false.
 */
namespace GeburahBoss
{
    public class GeburahIdle : GeburahAction
    {
        /// <summary>
        /// 대기 동작
        /// </summary>
        /// <param name="geburah"></param>
        /// <param name="time"></param>
        /// <param name="isGroggy"></param>
        public GeburahIdle(GeburahCoreScript geburah, float time, bool isGroggy = false) : base(geburah)
        {
            _isGroggy = isGroggy;
            this.time = time;
        }
        /// <summary>
        /// 근거리 인원 등장시 대기 종료
        /// </summary>
        /// <param name="geburah"></param>
        /// <param name="nearClose">근처에 적 유닛이 등장시 대기를 종료</param>
        /// <param name="time">대기시간</param>
        public GeburahIdle(GeburahCoreScript geburah, bool nearClose, float time) : base(geburah)
        {
            _nearClose = nearClose;
            _isGroggy = false;
            this.time = time;
        }
        bool _isGroggy;
        bool _nearClose = true;
        public override void ParamInit()
        {
            if(_isGroggy)
            {
                Animator.SetBool("Groggy", true);
                geburah.MakeBattleDesc(GeburahStaticInfo.Id_Groggy);
            }

            // Any command the model is running is dropped, with its end callback detached first,
            // before the timer starts.
            var cmd = Model.GetCurrentCommand();
            if (cmd != null)
            {
                cmd.SetEndCommand(null);
                Model.ClearCommand();
            }
            timer.StartTimer(time);
        }

        public override void OnExecute()
        {
            // A groggy idle ignores nearby units and ends only when its timer runs out.
            if(!_isGroggy && _nearClose)
            {
                var list = geburah.GetNearUnits();
                if (list.Count > 0)
                {
                    GeburahCoreScript.Log("Idle End By Near");
                    EndAction();
                    return;
                }
            }
            // The near check runs first, so on a frame where both conditions hold, the idle ends
            // once and logs the near message.
            if (timer.started && timer.RunTimer())
            {
                GeburahCoreScript.Log("Idle End By Timer Expired");
                EndAction();
            }
                
        }

        public override void OnEnd()
        {
            if (_isGroggy)
                Animator.SetBool("Groggy", false);
        }

        private float time = 5f;

        private Timer timer = new Timer();
    }
}
