/*
 * Runs the Kether stage as a composite boss. Stage start, per-frame and fixed-frame updates and
 * overload activation are each forwarded to every entry in bossBaseList. The last overload level
 * received is kept, so QliphothOverloadLevel reports it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace KetherBoss
{
	public class KetherBossBase : SefiraBossBase
	{
		public override int QliphothOverloadLevel
		{
			get
			{
				return this._currentQliphothLevel;
			}
		}

		public string StringFormat(string format, params object[] param)
		{
			// Setting Length to zero empties the one shared builder, so each call returns only its
			// own formatted text.
			this.builder.Length = 0;
			this.builder.AppendFormat(format, param);
			return this.builder.ToString();
		}
		public override void OnCleared()
		{
			// Marks this boss as cleared in the manager's state, using the ketherSaveRegions entry
			// at the index of this boss's type.
			SefiraBossManager.Instance.ClearState[SefiraBossManager.ketherSaveRegions[(int)this.type]] = true;
		}

		public override void OnStageStart()
		{
			// The camera description timer starts at a random length between 0 and 15 seconds.
			this._cameraDescTimer.StartTimer(15f * UnityEngine.Random.value);
			foreach (SefiraBossBase baseBase in this.bossBaseList)
			{
				baseBase.OnKetherStart();
			}
		}

		public override void Update()
		{
			// Unlike FixedUpdate, this override does not call the base method first.
			foreach (SefiraBossBase baseBase in this.bossBaseList)
			{
				baseBase.Update();
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			foreach (SefiraBossBase baseBase in this.bossBaseList)
			{
				baseBase.FixedUpdate();
			}
		}

		public override void OnOverloadActivated(int currentLevel)
		{
			this._currentQliphothLevel = currentLevel;
			foreach (SefiraBossBase baseBase in this.bossBaseList)
			{
				baseBase.OnOverloadActivated(currentLevel);
			}
		}

		public const float ModelHPFactor = 0.6f;

		public KetherBossType type;

		protected int _currentQliphothLevel;

		protected StringBuilder builder = new StringBuilder();

		public List<SefiraBossBase> bossBaseList = new List<SefiraBossBase>();
	}
}
