/// <summary>
/// Keeps two mute flags and two volume levels as integers; each setter multiplies a float by 100
/// and truncates, so 0.756 stores 75.
/// </summary>
public class GameSet
{
	public int MusicMute;

	public int SountMute;

	public int MusicVoice = 50;

	public int SoundVoice = 50;

	public void SetMusicVoice(float val)
	{
		this.MusicVoice = (int)(val * 100f);
	}

	public void SetSoundVoice(float val)
	{
		this.SoundVoice = (int)(val * 100f);
	}
}
