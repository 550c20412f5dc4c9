/*
 * Declares TemplateIsNullException and SkinIsNullException, both deriving from
 * ApplicationException. Their three constructors only pass an optional message and inner exception
 * to the base, and add no state of their own.
 */
using System;

namespace ValviNix.BBS.Components 
{
	public class TemplateIsNullException : System.ApplicationException
	{
		public TemplateIsNullException () : base()
		{
		}

		public TemplateIsNullException (string s) : base(s)
		{
		}

		public TemplateIsNullException (string s, Exception inner) : base(s, inner)
		{
		}
	}

	public class SkinIsNullException : System.ApplicationException
	{
		public SkinIsNullException () : base()
		{
		}

		public SkinIsNullException (string s) : base(s)
		{
		}

		public SkinIsNullException (string s, Exception inner) : base(s, inner)
		{
		}
	}
}
