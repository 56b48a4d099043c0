using System;

namespace WhiteNightSpace
{
	public class ApostleGenData
	{
		/// <summary>
		/// Ties a worker to the data used to create or connect its apostle, with an index for
		/// connect order.
		/// </summary>
		public ApostleGenData(WorkerModel worker, ApostleData data, int index)
		{
            this.target = worker;
            this.data = data;
            this.index = index;
		}

		/// <summary>
		/// 사복음 생성 또는 연결 대상
		/// </summary>
		public WorkerModel target = null;
        /// <summary>
        /// 사복음 데이터
        /// </summary>
        public ApostleData data = null;
        /// <summary>
        /// 생성된 사복음 오브젝트
        /// </summary>
        public ChildCreatureModel AposlteModel = null;
		/// <summary>
		/// 커넥트 순서
		/// </summary>
		public int index = -1;

		/// <summary>
		/// Sorts by index ascending, which is the connect order; it can be passed to List.Sort as a
		/// Comparison.
		/// </summary>
		public static int Compare(ApostleGenData a, ApostleGenData b)
		{
			return a.index.CompareTo(b.index);
		}
	}
}
