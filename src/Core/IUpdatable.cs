namespace Core
{
	/// <summary>
	/// Something the core loop steps once a frame.
	/// </summary>
	public interface IUpdatable
	{
		void DoUpdate ();
	}
}
