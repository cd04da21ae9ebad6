/*
 * Admin view listing the categories of events. It uses an embedded layout template and switches to
 * the events items list when a category is opened.
 */
using System.Web.SessionState;

using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Security.Permissions;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI.Backend;
using Telerik.Cms.Web.UI;

namespace Telerik.Events.WebControls.Admin
{
	public class CategoriesView : CategoriesView<EventsControlPanel>
	{
		#region Properties

		protected override string LayoutTemplateName
		{
			get { return EventsCategoriesTemplateName; }
		}

		public const string EventsCategoriesTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.CategoriesView.ascx";

		/// <summary>
		/// This only stores the value; nothing in this class gives it a default, so it is null
		/// until set.
		/// </summary>
		string layoutTemplatePath;
		
		[WebSysTemplate(
			EventsCategoriesTemplateName,
			"CategoriesView_Template_Desc",
			"/Events/",
			false,
			"2009-01-14")]
		public override string LayoutTemplatePath
		{
			get
			{
				return layoutTemplatePath;
			}
			set
			{
				layoutTemplatePath = value;
			}
		}

		#endregion Properties
		
		#region Methods
		
		/// <summary>
		/// Opening content switches the host to EventsItemsView and forwards filterExpr unchanged.
		/// </summary>
		protected override void RedirectOnOpenContent(string filterExpr)
		{
			NavigateHostCommand<EventsItemsView>(filterExpr);
		}
		
		#endregion Methods
	}
}
