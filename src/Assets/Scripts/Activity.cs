/// <summary>
/// Plain data holder: integer ID and State plus Name, Desc and Icon strings.
/// </summary>
public class Activity
{
	public int ID;
	public string Name;
	public string Desc;
	public string Icon;
	public int State;
}
