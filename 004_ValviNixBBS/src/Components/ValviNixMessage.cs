
/*
 * Carries one message string, which stays null until the Message setter runs.
 */
namespace ValviNix.BBS.Components
{
	/// <summary>
	/// HDLab的信息提示组件
	/// </summary>
	public class ValviNixMessage 
	{
		private string message;
		public string Message
		{
			set{message=value;}
			get{return message;}
		}
	
		public ValviNixMessage()
		{}
	}
}
