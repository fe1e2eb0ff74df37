/// <summary>
/// Named indices into BEUtil's sounds.
/// </summary>
public static class SoundIndex {
	public const int OPTION = 0;
}
