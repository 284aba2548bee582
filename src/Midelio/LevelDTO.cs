namespace Midelio
{
	/// <summary>
	/// The config a scene is loaded with.
	/// </summary>
	public interface ISceneDTO
	{
	}

	[System.Serializable]
	public class LevelDTO : ISceneDTO
	{
		public enum Type { Amateur, Pro, Challenge }

		public string sceneName;
		/// <summary>
		/// -1 for training.
		/// </summary>
		public int LevelNumber;
		public Type type;

		public CarInfo player;
		public CarInfo[] rivals;

		public int moneyReward;
		public int moneyBet;
		public int honorBet;
		public int barReward;

		public float sensitivity;
	}
}
