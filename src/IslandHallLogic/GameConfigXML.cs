/// <summary>
/// Holds game configuration values as public fields, a few with defaults; it has no methods, so
/// callers set and read the fields directly.
/// </summary>
public class GameConfigXML
{
	public int VersionId = 258;

	public int PlayGameNumPrize = 30;

	public string GameName;

	public int GameId;

	public bool showSmallGame;

	public int GameCurrSP;

	public int BskAddFen = 25;

	public int TalkingDate = 1;

	public int Matchflag;

	public string Sound_url;

	public string Player_Sound1;

	public string Player_Sound2;

	public int Lbs_HD;

	public int Lbs_Qps;

	public int Lbs_Game;

	public string LbsCaiShenCost = "500_0";
}
