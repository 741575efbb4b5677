namespace ImpactUtl
{
	/// <summary>
	/// コヒーレンスのチェック方法
	/// </summary>
	public enum EnumCohsCheckMethod
	{
		PEAK = 0,	//FRFのピークでチェックする
		MINIMUM = 1	//周波数範囲の最小値でチェックする
	}
}
