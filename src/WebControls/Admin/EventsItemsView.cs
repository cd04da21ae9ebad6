/*
 * Hosts the events backend views under the events control panel and gives them access to the
 * managers. It registers the list, scheduler, new, edit, preview and history views, and passes the
 * control panel's content and events managers through to them.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Telerik.Framework;
using Telerik.Framework.Web;

using Telerik.Security;
using Telerik.Rss;

using Telerik.Cms.Data.Xml;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;

using Telerik.Events.Resources;


namespace Telerik.Events.WebControls.Admin
{
	public class EventsItemsView: ViewModeControl<EventsControlPanel>,IGenericContentHost
	{
		protected override void CreateViews()
		{
			base.AddView<EventsItemsList>();
            base.AddView<EventsSchedulerView<EventsItemsView>>();
			base.AddView<EventsItemNew>();
			base.AddView<EventsItemEdit>();
			base.AddView<EventsItemPreview>();
			base.AddView<EventsItemHistory>();
		}

		#region IGenericContentHost Members

		/// <summary>
        /// Gets the content manager.
		/// </summary>
		/// <value>The content manager.</value>
        public ContentManager Manager
		{
			get
			{
				// Both managers are taken from the control panel, so every hosted view uses the
				// same instances.
				return Host.Manager;
			}
		}

        /// <summary>
        /// Gets the events manager.
        /// </summary>
        /// <value>The events manager.</value>
        public EventsManager EventsManager
        {
            get
            {
                return Host.EventsManager;
            }
        }

		protected override string AdditionalTemplateKey
		{
			get
			{
                // The extra template key is the provider name of the events manager's content.
                return Host.EventsManager.Content.Provider.Name;
			}
		}

		#endregion
	}
}
