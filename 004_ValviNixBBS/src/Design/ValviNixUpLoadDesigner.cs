namespace ValviNix.BBS.Design
{
	/// <summary>
	/// ValviNixUpLoad 的设计器类型（只在 [Designer] 中引用，运行时不使用）
	/// </summary>
	public class ValviNixUpLoadDesigner
	{
	}
}
