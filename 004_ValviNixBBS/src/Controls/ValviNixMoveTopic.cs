/*
 * Templated container that instantiates its ValviNixItem template into one ValviNixItem naming
 * container, so IDs inside the template are scoped under it. DataBind forces the children to exist
 * first, so bindings in the template get evaluated.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace ValviNix.BBS.Controls
{
	public class ValviNixMoveTopic : Control, INamingContainer
	{

		[TemplateContainer(typeof(ValviNixItem))]
		public ITemplate ValviNixItem
		{
			get
			{
				return valvinixItem;
			}
			set
			{
				valvinixItem = value;
			}
		}

		protected override void CreateChildControls()
		{
			if ( valvinixItem != null )
			{
				Controls.Clear();
				ValviNixItem hdlabitem = new ValviNixItem();
				ValviNixItem.InstantiateIn(hdlabitem);
				Controls.Add(hdlabitem);
			}
			
			base.CreateChildControls();
		}

		public override void DataBind()
		{
			EnsureChildControls();
			base.DataBind();
		}
		
		private ITemplate valvinixItem = null;
	}
	public class ValviNixItem : Control, INamingContainer
	{

	}
}
