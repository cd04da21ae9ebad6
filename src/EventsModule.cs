using System.Web.UI;
using Telerik.Events.Configuration;
using Telerik.Events.WebControls.Admin;
using Telerik.Events.WebControls;
using Telerik.Events.WebControls.Rss;
using Telerik.Init;
using Telerik.Security;
using Telerik.Security.Permissions;
using Telerik.Web;
using System.Collections.Generic;
using Telerik.Rss;
using Telerik.Events.Rss;

namespace Telerik.Events
{
	/// <summary>
	/// Summary description for EventsModule.
	/// </summary>
	public class EventsModule : SecuredModule, IRssProviderModule
	{
		internal const string ModuleName = "Events";

		/// <summary>
		/// Gets the name of the module.
		/// </summary>
		/// <value>The name.</value>
		public override string Name
		{
			get
			{
				return ModuleName;
			}
		}

		/// <summary>
		/// Gets the title of the module.
		/// </summary>
		/// <value>The title.</value>
		public override string Title
		{
			get
			{
				return Resources.Messages.ModuleTitle;
			}
		}

		/// <summary>
		/// Gets the description of the module.
		/// </summary>
		/// <value>The description.</value>
		public override string Description
		{
			get
			{
				return Resources.Messages.ModuleDescription;
			}
		}

		/// <summary>
		/// Gets a list of controls provided by the module.
		/// </summary>
		/// <value>The controls.</value>
		public override IList<IToolboxItem> Controls
		{
			get
			{
				// A new list is built on every call, so callers may change it without affecting
				// the module.
				return new List<IToolboxItem>(
					new ToolboxItem[] { 
					new EventsViewToolboxItem(),
					new EventsScheduleViewToolboxItem()}
				);
			}
		}

		/// <summary>
		/// Creates the module control panel control.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <returns></returns>
		public override Control CreateControlPanel(TemplateControl parent)
		{
			return new EventsControlPanel();
		}

		/// <summary>
		/// Creates the toolbox controls.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <returns></returns>
		public override Telerik.Init.IControlPanelCommand[] CreateToolBoxControls(TemplateControl parent)
		{
			// The module adds no commands to the toolbox bar; its widgets come from Controls.
			return new IControlPanelCommand[] { };
		}

		/// <summary>
		/// Gets the security root of the module.
		/// </summary>
		/// <value>The security root.</value>
		public override Telerik.Security.Permissions.ISecured SecurityRoot
		{
			get
			{
				// Throws when defaultProvider is not among the genericContentProviders keys,
				// because SecurityRoots is built only from those.
				return SecurityRoots[ConfigHelper.Handler.DefaultProvider];
			}
		}


		/// <summary>
		/// Gets the security roots.
		/// </summary>
		/// <value>The security roots.</value>
		public override IDictionary<string, ISecured> SecurityRoots
		{
			get
			{
				return EventsManager.SecurityRoots;
			}
		}

		/// <summary>
		/// Gets the rss feeds.
		/// </summary>
		/// <returns></returns>
		public RssProviderInfo[] GetRssProviders()
		{
			// Each type name is qualified with this assembly's full name so it can be loaded by
			// name later.
			return new RssProviderInfo[] 
			{
				new RssProviderInfo(
					"Events Rss Provider", 
					typeof(RssChannelProvider).FullName + ", " + this.GetType().Assembly.FullName, 
					new Dictionary<string, string>(),
					typeof(RssSettingsControl).FullName + ", " + this.GetType().Assembly.FullName,
					typeof(RssViewControl).FullName + ", " + this.GetType().Assembly.FullName)
			};
		}

	}
}
