namespace Game.Simulation {

	/// <summary>
	/// How skilled the user plays; Novice and Noob are the same level.
	/// </summary>
	public enum UserLevel {
		Novice,
		Noob = Novice,
		Midcore,
		Hardcore
	}

}
