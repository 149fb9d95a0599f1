using System;

namespace TheFactory
{
	[Serializable]
	public struct Scores
	{
		public byte highestLevel;
		/// <summary>
		/// Sized to 10 by Game1, which also fills time_trial with -1 for levels with no time.
		/// </summary>
		public bool[] advanced_complete; //0-9 cover 10 levels for normal and advanced and timetrial
		public int[] time_trial;
	}
}
