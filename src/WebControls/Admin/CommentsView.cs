/*
 * Hosts the comment list, edit and preview views for an events control panel and passes through
 * the host's content and events managers. The template key is the events content provider's name,
 * which ties template lookup to the current provider.
 */
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Backend;

namespace Telerik.Events.WebControls.Admin
{
	public class CommentsView<THost> : ViewModeControl<THost>, IGenericContentHost
		where THost : EventsControlPanel
	{
		#region Properties

		public ContentManager Manager
		{
			get { return Host.Manager; }
		}

		public EventsManager EventsManager
		{
			get { return Host.EventsManager; }
		}

		protected override string AdditionalTemplateKey
		{
			get
			{
				return Host.EventsManager.Content.Provider.Name;
			}
		}
		#endregion Properties

		#region Methods
		protected override void CreateViews()
		{
			AddView<EventsCommentsList>();
			AddView<EventsCommentsEdit>();
			AddView<EventsCommentsPreview>();
		}
		#endregion Methods
	}
}
