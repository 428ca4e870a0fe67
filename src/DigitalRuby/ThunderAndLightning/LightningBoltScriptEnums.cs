namespace DigitalRuby.ThunderAndLightning
{
	/// <summary>
	/// Current state of a custom transform
	/// </summary>
	public enum LightningCustomTransformState
	{
		/// <summary>
		/// The start of a lightning bolt
		/// </summary>
		Started,

		/// <summary>
		/// Frame update of a lightning bolt
		/// </summary>
		Executing,

		/// <summary>
		/// The end of a lightning bolt
		/// </summary>
		Ended
	}

	/// <summary>
	/// How to set the segment count and generations
	/// </summary>
	public enum LightningBoltQualitySetting
	{
		/// <summary>
		/// Use the script as is, unlimited generations and segments
		/// </summary>
		UseScript,

		/// <summary>
		/// Limit generations and segments based on Quality Level
		/// </summary>
		LimitToQualitySetting
	}

    /// <summary>
    /// Auto is first, so an unset field is Auto. Unknown is last at 4, so inserting a mode before
    /// it shifts its value.
    /// </summary>
    public enum CameraMode
    {
        Auto,
        Perspective,
        OrthographicXY,
        OrthographicXZ,
        Unknown
    }
}
