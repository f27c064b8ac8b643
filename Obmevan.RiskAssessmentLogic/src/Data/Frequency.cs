/*
 * Supplies a 5×5 lookup table; each access builds new arrays, so a caller can change its copy
 * without affecting others.
 */
namespace Obmevan.RiskAssessmentLogic.Data
{
	public static class Frequency
	{
		public static byte[][] Data
		{
			get
			{
				return new byte[][]
				{
					new byte[] {5, 5, 4, 3, 1},
					new byte[] {5, 4, 3, 2, 1},
					new byte[] {3, 2, 2, 1, 1},
					new byte[] {2, 2, 1, 1, 1},
					new byte[] {1, 1, 1, 1, 1}
				};
			}
		}
	}
}
