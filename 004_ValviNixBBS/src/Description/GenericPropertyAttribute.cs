/*
 * Lets a property carry a Default text as attribute metadata.
 */
using System;

namespace ValviNix.BBS.Description
{
	/// <summary>
	/// 说明控件属性的默认值（只作说明，运行时不读取）
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class GenericPropertyAttribute : Attribute
	{
		public string Default { get; set; }
	}
}
