/// <summary>
/// JSON reply shapes that `JsonMapper` fills from the `MarketPraise` init and step responses.
/// </summary>
public class MarketPraiseInitRet
{
  public MarketPraiseInitData data;
}

public class MarketPraiseInitData
{
  public int step;
  public MarketPraiseInfo market;
}

public class MarketPraiseInfo
{
  public string p;
  public string c;
}

public class MarketPraiseStepRet
{
  public MarketPraiseStepData data;
}

public class MarketPraiseStepData
{
  public int step;
}
