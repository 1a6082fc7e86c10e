/*
 * Declares a serializable pager data processor that adds nothing to its base class.
 */
namespace CarpaServer.Vch
{
	using System;
	using Carpa.Web;
	using Carpa.XWProject;
	using Carpa.Web.Script;
	using Carpa.XiWa;
	using Carpa.XiWa.Script;
	
	[Serializable]
	public class DisassemBleDeatilXWDbPagerDataProcessor : XWDbPagerDataProcessor
	{
		public DisassemBleDeatilXWDbPagerDataProcessor()
		{
		}
	}
}
