namespace QuataTro.Automation
{
	/// <summary>
	/// What a change requires, from least to most. Levels are merged with Math.Max, so the order
	/// matters. None, NONE, NEITHER and NoChange are one value: no effect.
	/// </summary>
	public enum ChangeEffectLevel
	{
		None = 0,
		NONE = None,
		NEITHER = None,
		NoChange = None,
		Cosmetic = 1,
		InvalidateDisplay = 2,
		Graphics = 3,
		PreValidate = 4,
		Db = 5,
		Save = 6,
		PROJECT = 7,
		ExecutableModified = 8,
		DownloadOnly = 9,
		Load = 10,
		DOWNLOAD = 11,
		Structural = 12
	}
}
