using System.Collections.Generic;

using UnityEngine;

namespace Legacy
{
	/// <summary>
	/// 사도들 모델 클래스.
	/// <para>Serializable 객체가 아닙니다! 사도들 모델은 세이브 시에 데이터 딕셔너리를 추출할 뿐, 다른 세이브/로드 데이터 구조와는 달리 직접적인 Serializable 기능이 배제되었습니다!</para>
	/// <para>이는 일반적인 세이브 로드 데이터 클래스와는 달릴 수 있다는 의미이므로 주의바랍니다.</para>
	/// </summary>
	public class DeathAngelApostle : ISerializablePlayData
	{
        /// <summary>
        /// 레이저 쏘기 전 마법진 출현하는 딜레이
        /// </summary>
        public const string laserReady = "creature/deathangel/Lucifer_Apostle_laserCharge";

        /// <summary>
        /// 강림 초기 추락하기 전 발생하는 사운드
        /// </summary>
        public const string angelFall0 = "creature/deathangel/Lucifer_yaduafinish_rise";   // zizi...

        /// <summary>
        /// 강림 초기 추락하기 전 발생하는 사운드
        /// </summary>
        public const string angelFall1 = "creature/deathangel/Lucifer_yaduafinish_poof"; // poof!

        /// <summary>
        /// 원나블 수긍 스킬
        /// </summary>
        private const long onebadmanyGoolSkill = 40003L;

        /// <summary>
        /// 사도 강림시 전염병의사 기물 강림시 사라지게
        /// </summary>
        private const long plagueDoctorSkill = 40005L;
		/// <summary>
		/// 강림 타겟
		/// </summary>
		public WorkerModel adventTarget = null;

		/// <summary>
		/// 고유명
		/// </summary>
		public AgentName name = null;

		/// <summary>
		/// 두발 스프라이트 (파일 리소스)
		/// </summary>
		public Sprite hairSprite = null;

		/// <summary>
		/// 두발 스프라이트 (이미지)
		/// </summary>
		public string hairSpriteSrc = string.Empty;

		/// <summary>
		/// 강림 유닛 여부
		/// </summary>
		public bool isAgent = true;

		/// <summary>
		/// 배신자 여부
		/// </summary>
		public bool isBetrayer = false;

		/// <summary>
		/// 교체 유닛 여부
		/// </summary>
		public bool replaceTarget = false;

		/// <summary>
		/// 커스텀 두발 여부
		/// </summary>
		public bool isCustomHair = false;

		/// <summary>
		/// 사도 리스트 인덱스
		/// </summary>
		public int index = -1;

		/// <summary>
		/// 세이브 데이터용 변수
		/// </summary>
		public long dataSave = -1L;

		#region Static Fields
		/// <summary>
		/// 사도 대기시 발생하는 속삭임 사운드
		/// </summary>
		public static string[] standingSound = new string[]
		{
			"creature/deathangel/Lucifer_Apostle_Whisper0",
			"creature/deathangel/Lucifer_Apostle_Whisper2"
		};
        #endregion

        /// <summary>
        /// 에이전트 모델 적용. 이하 메소드 참고.
        /// </summary>
        /// <param name="agent"></param>
        public void SetAgent(AgentModel agent, bool bet)
		{
			isBetrayer = bet;
			SetWorker(agent);
			name = agent._agentName;
			hairSprite = agent.hairSprite;
			// Only the hair path and custom flag are kept for saving; LoadData restores the sprite
			// from the path.
			hairSpriteSrc = agent.tempHairSpriteInfo.path;
			isCustomHair = agent.tempHairSpriteInfo.isCustom;
			isBetrayer = bet;
		}

		/// <summary>
		/// 워커 타겟 적용
		/// </summary>
		public void SetWorker(WorkerModel worker)
		{
			// Assigned before the null check, so passing null clears the current target.
			adventTarget = worker;

			if (worker == null)
			{
				// A null worker flags the slot for replacement and skips the skill changes below.
				replaceTarget = true;
				return;
			}

			if (worker is OfficerModel)
			{
				// Officers are only flagged as non-agents; their skills are left untouched.
				isAgent = false;
			}
			else if (worker is AgentModel)
			{
				AgentModel agent = worker as AgentModel;

				// 원에이블 굴신 달아준다
				if (isBetrayer)
				{
					// Checked first, so the betrayer skill is added once even when SetWorker runs
					// again for the same agent.
					if (!agent.HasSkill(onebadmanyGoolSkill))
					{
						agent.AddSpecialSkill(onebadmanyGoolSkill);
					}
				}
				else
				{
					if (agent.HasSkill(onebadmanyGoolSkill))
					{
						agent.RemoveSkill(onebadmanyGoolSkill);
					}
				}

				// The plague doctor skill is removed from every bound agent, whether betrayer or
				// not.
				if (agent.HasSkill(plagueDoctorSkill))
				{
					agent.RemoveSkill(plagueDoctorSkill);
				}
            }
		}

		/// <summary>
		/// 사도가 여러명일 때 임의의 다른 대상을 탐색
		/// </summary>
		public static List<WorkerModel> FindOtherTarget(int neededCount)
		{

            // 먼저 요원과 관리인만 판별.
            List<WorkerModel> activeWorker = new List<WorkerModel>();
            List<AgentModel> extraAgents = new List<AgentModel>();
            List<WorkerModel> deadAgent = new List<WorkerModel>();
            List<WorkerModel> madedMan = new List<WorkerModel>();

            // Sorts every agent into a dead list, a crazy-or-panicking list, or an active list. A
            // worker whose uncontrollable action is already Uncontrollable_DeathApostle lands in
            // no list, so it is never picked.
            foreach (AgentModel agent in AgentManager.instance.GetAgentList())
            {
                if (agent.IsDead() )
                {
                    deadAgent.Add(agent);
                    continue;
                }

                if ( agent.IsCrazy() || agent.IsPanic())
                {
                    if (!(agent.unconAction is Uncontrollable_DeathApostle)) // 사도는 배제
                    {
                        madedMan.Add(agent);
                    }                    

                    continue;
                }

                activeWorker.Add(agent);
            }

            // Officers are sorted the same way, except that only panic, not craziness, moves them
            // to the second list.
            foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
            {
                if (officer.IsDead())
                {
                    deadAgent.Add(officer);
                    continue;
                }

                if (officer.IsPanic())
                {
                    if (!(officer.unconAction is Uncontrollable_DeathApostle))
                    {
                        madedMan.Add(officer);
                    }                    
                    continue;
                }

                activeWorker.Add(officer);
            }

            List<WorkerModel> workers = new List<WorkerModel>();

            // 실제 고용 유닛 수에 맞게 끌어옴
            bool complete = false;
            // Candidates are taken from the active list first, then from the later lists in turn,
            // stopping at neededCount. For example, neededCount 3 with two active, none disturbed
            // and four dead workers returns the two active workers and the first dead one.
            for (int i = 0; i < activeWorker.Count; i++)
            {
                workers.Add(activeWorker[i]);

                // The count is only checked after an add, so a neededCount of zero or less never
                // matches and every candidate is returned.
                if (workers.Count == neededCount)
                {
                    complete = true;
                    break;
                }
            }

            if (!complete)
            {
                for ( int i = 0; i < extraAgents.Count; i++ )
                {
                    workers.Add(extraAgents[i]);

                    if (workers.Count == neededCount)
                    {
                        complete = true;
                        break;
                    }
                }
            }

            if (!complete)
            {
                for (int i = 0; i < madedMan.Count; i++ )
                {
                    workers.Add(madedMan[i]);

                    if (workers.Count == neededCount)
                    {
                        complete = true;
                        break;
                    }
                }
            }

            if (!complete)
            {
                for (int i = 0; i < deadAgent.Count; i++)
                {
                    workers.Add(deadAgent[i]);

                    if (workers.Count == neededCount)
                    {
                        complete = true;
                        break;
                    }
                }
            }

            // The list may hold fewer than neededCount workers when every list runs out.
            return workers;
        }

		/// <summary>
		/// 사도로 변환하는 메소드.
		/// <para>이전에 있던 '사도 모델'을 빌어오는 방식은 거부하고, 여기서 생성하는 방식으로 개선합니다!</para>
		/// <para>Apostle 추상 클래스가 워크, 사망, 공황 등 여러 가지 추가 데이터 및 기능을 이행했습니다!</para>
		/// </summary>
		/// <param name="angel"></param>
		/// <returns></returns>
		public DeathAngel.Apostle Advent(DeathAngel angel, int index)
		{
			// IsDead is called on adventTarget, so the slot must have a target before Advent runs.
			if (adventTarget.IsDead())
			{
			}
			else if (adventTarget is AgentModel && !(adventTarget as AgentModel).activated)
			{
			}

			// A new Apostle is created on every call, linking the target, the angel, this slot as
			// origin, and the given index.
			DeathAngel.Apostle a = new DeathAngel.Apostle();

			a.apostle = adventTarget;
			a.angel = angel;
			a.origin = this;
			a.index = index;

			return a;
		}

		/// <summary>
		/// Json저장을 위한 (세이브 데이터를) 딕셔너리 형태로 추출하는 메소드. 아래 LoadData를 참고해주세요.
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, object> GetSaveData()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();

			// Only agents get an id in the save; an officer or empty target writes none, so
			// loading leaves dataSave at -1.
			if (adventTarget != null && adventTarget is AgentModel)
			{
				AgentModel agent = (adventTarget as AgentModel);
				dic.Add("agentId", agent.instanceId);
			}


			dic.Add("hair", hairSpriteSrc);
			dic.Add("isCustomHair", isCustomHair);
			try
			{
				// A null name throws here, and the name is saved as the string Error instead of an
				// id.
				dic.Add("agentName", name.id);
			}
			catch (System.NullReferenceException e)
			{
				Debug.Log(e);
				dic.Add("agentName", "Error");
			}
			dic.Add("isBetrayer", isBetrayer);

			return dic;
		}

        /// <summary>
        /// 실패값 체크
        /// </summary>
        /// <param name="dic"></param>
		public void LoadData(Dictionary<string, object> dic)
		{
			long agentId = -1;
			int agentName = -1;
			AgentName agentNameInst;

			try
			{
				// The name is looked up by its saved id; any failure in the lookup falls back to
				// the custom name Error.
				if (GameUtil.TryGetValue<int>(dic, "agentName", out agentName))
				{
					agentNameInst = AgentNameList.instance.GetName(agentName);

					name = agentNameInst;
				}
			}
			catch (System.Exception)
			{
				name = AgentNameList.instance.GetCustomName("Error");
			}
			bool bet = false;
			// A missing key leaves the current field value in place.
			if (GameUtil.TryGetValue<bool>(dic, "isBetrayer", out bet))
			{
				isBetrayer = bet;
			}



			string hair = string.Empty;
			Sprite hairSprite = null;
			bool isCustomHair = false;

			if (GameUtil.TryGetValue<bool>(dic, "isCustomHair", out isCustomHair))
			{
				this.isCustomHair = isCustomHair;
			}

			// The sprite is loaded from Resources only for non-custom hair; custom hair keeps the
			// current sprite and path.
			if (GameUtil.TryGetValue<string>(dic, "hair", out hair)
				&& !isCustomHair)
			{
				hairSprite = Resources.Load<Sprite>(hair);
				this.hairSprite = hairSprite;
				this.hairSpriteSrc = hair;
			}

			// The id is kept in dataSave even when no agent is found yet, so LoadWorkerData can
			// retry the binding.
			if (GameUtil.TryGetValue<long>(dic, "agentId", out agentId))
			{
				dataSave = agentId;

				AgentModel agent = AgentManager.instance.GetAgent(agentId);
				if (agent != null)
				{
					// An agent whose id or name differs from the save is not bound; instead the
					// slot is cleared and flagged for replacement.
					if (agent.instanceId != dataSave || agent._agentName.id != name.id)
					{
						this.SetWorker(null);
					}
					else
					{
						this.SetWorker(agent);
					}
				}       
			}

		}

		public void LoadWorkerData()
		{
			// A value of -1 means no agent id was loaded, so there is nothing to rebind.
			if (dataSave == -1)
			{
                return;

            }

			AgentModel agent = AgentManager.instance.GetAgent(dataSave);
			// Both the active and the spare agent lists are searched, and an active agent takes
			// precedence. Either one is bound only if its name id matches this slot's name;
			// otherwise the slot is left unchanged.
			AgentModel spareAgent = AgentManager.instance.GetSpareAgent(dataSave);

			if (agent != null)
			{
				if (agent._agentName.id == this.name.id)
				{
					SetWorker(agent);
				}
            }

            else if (spareAgent != null)
			{
				if (spareAgent._agentName.id == this.name.id)
				{
					SetWorker(spareAgent);
				}
            }
		}
	}
}
