/*
 * Backend control panel for events, together with the command panel that drives it.
 * EventsControlPanel lazily creates an EventsManager for its provider and registers its views,
 * adding comments only when the provider allows them. For the provider choice it keeps only
 * providers whose security root grants the user View rights. CommandPanel picks a provider the
 * same way and instantiates a template (a file on disk or a built-in default) into a Container. It
 * then fills the provider drop-down and wires each button to button_Command, which sets the host
 * panel's modes and refreshes it.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using Telerik.Events.Configuration;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Backend;
using Telerik.Security.Permissions;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI.Localization;

using Container = Telerik.Cms.Web.UI.GenericContainer<Telerik.Events.WebControls.Admin.CommandPanel>;
using ContentModes = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Engine.Security;

namespace Telerik.Events.WebControls.Admin
{
	public class EventsControlPanel : ProviderControlPanel<EventsControlPanel>, IGenericContentHost
	{
		/// <summary>
		/// Initializes a EventsControlPanel.
		/// </summary>
		public EventsControlPanel()
		{
		}

		/// <summary>
		/// Initializes a EventsControlPanel with a feature to disable the generation of view commands.
		/// </summary>
		public EventsControlPanel(bool autoGenerateViewCommands)
			: base(autoGenerateViewCommands)
		{
		}
		
		#region Properties
		
		private ContentManager manager;
		public virtual ContentManager Manager
		{
			get
			{
				return EventsManager.Content;
			}
		}


		/// <summary>
		/// The manager is built on first access using the ProviderName current at that moment and
		/// is reused afterwards; Refresh does not clear it.
		/// </summary>
		private EventsManager eventsManager;
		public virtual EventsManager EventsManager
		{
			get
			{
				if (eventsManager == null)
				{
					eventsManager = new EventsManager(ProviderName);
				}
				return eventsManager;
			}
		}
		
		public override string ProviderSelectorPanelTitle
		{
			get 
			{ 
				// The ExploreEvents message is used only when no title has been set, so an
				// explicitly assigned value wins.
				if (string.IsNullOrEmpty(base.ProviderSelectorPanelTitle))
				{
					return Resources.Messages.ExploreEvents; 
				}
				return base.ProviderSelectorPanelTitle;
			}
			set { base.ProviderSelectorPanelTitle = value; }
		}

		public override string Title
		{
			get
			{
				return Resources.Messages.ModuleTitle;
			}
			set
			{
				base.Title = value;
			}
		}
        
		#endregion Properties

		#region Methods
		protected override void CreateViews()
		{
			AddView<EventsItemsView>(null, "CommandPanel_EventsItems_Title", "CommandPanel_EventsItems_Desc", "all", Resources.Messages.ResourceManager);
			AddView<CategoriesView>(null, "Categories", "CommandPanel_Categories_Desc", "cat", Resources.Messages.ResourceManager);
			AddView<TagsView>(null, "Tags", "CommandPanel_Tags_Desc", "tags", Resources.Messages.ResourceManager);
			AddView<PermissionsView>(null, "Permissions", "CommandPanel_Permissions_Desc", "globalPerm", Resources.Messages.ResourceManager);
			// The comments view is registered only when the current provider allows comments;
			// checking this reads Manager and therefore builds the EventsManager if needed.
			if (Manager.Provider.AllowComments)
			{
				AddView<CommentsView<EventsControlPanel>>(null, "Comments", "CommandPanel_Comments_Desc", "comments", Resources.Messages.ResourceManager);
			}
			AddView<GeomappingSettingsView<EventsControlPanel>>(null, "GeomappingSettings", "CommandPanel_GeomappingSettings_Desc", "settings", Resources.Messages.ResourceManager);
		}

		/// <summary>
		/// Prefers the configured default provider when the user has View rights on its security
		/// root. Otherwise it returns the first configured provider that grants View, in
		/// configuration order, or an empty string when none do. For example, with default A denied
		/// and providers [A, B, C] where B is allowed, the result is B.
		/// </summary>
		protected override string GetDefaultProviderName()
		{
			GlobalPermission gpc = new GlobalPermission((GlobalPermissions) EventsManager.SecurityRoots[ConfigHelper.Handler.DefaultContentProvider], CrudRights.View);
			if (gpc.CheckDemand())
				return ConfigHelper.Handler.DefaultContentProvider;
			else
			{
				foreach (GenericContentElement provider in ConfigHelper.Handler.GenericContentProviders)
				{
					gpc = new GlobalPermission((GlobalPermissions)EventsManager.SecurityRoots[provider.ProviderName], CrudRights.View);
					if (gpc.CheckDemand())
						return provider.ProviderName;
				}
				return string.Empty;
			}
		}

		protected override string[] GetProviderNames()
		{
			// Capacity is the total provider count, but the returned array holds only the
			// providers the user may View, in configuration order, and can be empty.
			List<string> providers = new List<string>(ConfigHelper.Handler.GenericContentProviders.Count);
			GlobalPermission gpc;
			foreach (GenericContentElement provider in ConfigHelper.Handler.GenericContentProviders)
			{
				gpc = new GlobalPermission((GlobalPermissions) EventsManager.SecurityRoots[provider.ProviderName], CrudRights.View);
				if (gpc.CheckDemand())
					providers.Add(provider.ProviderName);
			}

			return providers.ToArray();
		}
        
		public override void Refresh()
		{
			base.Refresh();
			manager = null;
		}

		#endregion Methods
	}

  
	[System.ComponentModel.ToolboxItem(false)]
	public class CommandPanel : Telerik.Web.CommandPanelBase
	{
		#region Private Fields
		private string panelId;
		/// <summary>
		/// Holds the selected provider and is the only value saved in control state, so it survives
		/// postbacks even when view state is turned off.
		/// </summary>
		private string providerName;
		/// <summary>
		/// Set from markup or code; when it is null, CreateChildControls loads a template from a
		/// file or falls back to DefaultItemTemplate.
		/// </summary>
		private ITemplate itemTemplate;
		private Container container;
		#endregion Private Fields

		#region Constructors
		public CommandPanel(ControlPanel panel)
			: base(panel)
		{
		}
		#endregion Constructors

		#region Public Properties

		public ITemplate ItemTemplate
		{
			get
			{
				return itemTemplate;
			}
			set
			{
				itemTemplate = value;
			}

		}

		public string ItemTemplatePath
		{
			get
			{
				// A null or empty stored value comes back as String.Empty, which
				// CreateChildControls treats as a signal to use the provider's
				// CommandPanelTemplate.
				string value = (string)ViewState["ItemTemplatePath"];
				if (!String.IsNullOrEmpty(value))
				{
					return value;
				}
				return String.Empty;
			}

			set
			{
				ViewState["ItemTemplatePath"] = value;
			}

		}
		#endregion Public Properties

		#region Public Methods

		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			// Overridden to not render the html tags
		}
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			// Overridden to not render the html tags
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Registration is what makes ASP.NET call LoadControlState and SaveControlState;
			// without it, providerName would be lost on every postback.
			if (Page != null)
				Page.RegisterRequiresControlState(this);
		}

		protected override void LoadControlState(object savedState)
		{
			// The saved state is exactly the string returned by SaveControlState.
			providerName = (string)savedState;
		}
		protected override object SaveControlState()
		{
			return providerName;
		}

		protected override void CreateChildControls()
		{
			// Clearing first lets this method run again through RecreateChildControls after a
			// provider change without duplicating the container.
			Controls.Clear();

			// When no provider has been chosen yet, the default provider is taken if the user may
			// View it.
			if (string.IsNullOrEmpty(providerName))
			{
				ISecured securedObject = EventsManager.SecurityRoots[ConfigHelper.Handler.DefaultContentProvider];
				GlobalPermission gpc = new GlobalPermission((GlobalPermissions)securedObject, CrudRights.View);
				if (gpc.CheckDemand())
					providerName = ConfigHelper.Handler.DefaultContentProvider;
			}
			string[] availableProviders = null;
			int providersCount = ConfigHelper.Handler.GenericContentProviders.Count;
			// The list is built only when more than one provider is configured. Allowed providers
			// are packed from index 0 and the remaining slots stay null, and the first allowed
			// provider becomes providerName if none was chosen. For example, providers [A, B, C]
			// with only C allowed give ["C", null, null] and select C.
			if (providersCount > 1)
			{
				int providerIndex = 0;
				availableProviders = new string[providersCount];
				foreach (GenericContentElement provider in ConfigHelper.Handler.GenericContentProviders)
				{
					GlobalPermission gpc = new GlobalPermission((GlobalPermissions)EventsManager.SecurityRoots[provider.ProviderName], CrudRights.View);
					if (gpc.CheckDemand())
					{
						if (string.IsNullOrEmpty(providerName))
							providerName = provider.ProviderName;
						availableProviders[providerIndex++] = (provider.ProviderName);
					}
				}
			}
			// With no viewable provider, nothing is rendered and the host panel's provider is left
			// unchanged.
			if (string.IsNullOrEmpty(providerName))
				return;
			ControlPanel panel = (ControlPanel)ControlPanel;
			// Keeps the host panel on the same provider as this command panel.
			panel.ProviderName = providerName;

			container = new Container(this);

			string templatePath;

			// An explicit ItemTemplate wins. Otherwise ItemTemplatePath, or the provider's
			// CommandPanelTemplate when that is empty, is loaded if the mapped file exists, and
			// DefaultItemTemplate is used if it does not.
			if (itemTemplate == null && Page != null)
			{
				templatePath = String.IsNullOrEmpty(ItemTemplatePath) ? ContentManager.Providers[providerName].CommandPanelTemplate : ItemTemplatePath;
				if (System.IO.File.Exists(Page.MapPath(templatePath)))
					itemTemplate = Page.LoadTemplate(templatePath);
				else
					itemTemplate = new DefaultItemTemplate();
			}
			itemTemplate.InstantiateIn(container);
			// This is looked up through FindRequiredControl, unlike the optional controls that
			// Container loads together.
			ListControl providersList = container.ProvidersList;
			if (availableProviders!=null)
			{
				foreach (string availableProvider in availableProviders)
				{
					// Null slots for providers without View rights are skipped. Underscores are
					// shown as spaces in the text while the value keeps the real name, so
					// "My_Events" displays as "My Events".
					if (!String.IsNullOrEmpty(availableProvider))
					{
						ListItem li = new ListItem(availableProvider.Replace('_', ' '), availableProvider);
						if (availableProvider == providerName)
							li.Selected = true;
						providersList.Items.Add(li);
					}
				}

				providersList.SelectedIndexChanged += new EventHandler(Providers_SelectedIndexChanged);
			}
			// The drop-down, and its panel if the template has one, are hidden unless there are at
			// least two entries to choose from.
			providersList.Visible = providersList.Items.Count > 1;
			if (container.ProvidersPanel != null)
				container.ProvidersPanel.Visible = providersList.Visible;

			// Optional buttons are wired only when the template contains them; the content and
			// permission buttons are expected in every template.
			if (container.CommentsLink != null)
			{
				container.CommentsLink.CommandName = "ViewComments";
				container.CommentsLink.Command += button_Command;
			}
			container.ContentViewButton.CommandName = "ContentView";
			container.ContentViewButton.Command += button_Command;

			if (container.CategoriesViewButton != null)
			{
				container.CategoriesViewButton.CommandName = "CategoriesView";
				container.CategoriesViewButton.Command += button_Command;
			}

			if (container.TagsViewButton != null)
			{
				container.TagsViewButton.CommandName = "TagsView";
				container.TagsViewButton.Command += button_Command;
			}

			if (container.GeomappingSettingsViewButton != null)
			{ container.GeomappingSettingsViewButton.CommandName = "GeomappingSettingsView";
			  container.GeomappingSettingsViewButton.Command += button_Command; }
			
			// The geomapping button gets the "sel" class in either geomapping mode. Otherwise the
			// content button gets it, provided the panel is not working with the scheduler and is
			// in one of the item modes. Only LinkButtons are styled.
			if (container.GeomappingSettingsViewButton is LinkButton && (panel.EventsMode == EventsDisplayMode.GeomappingSettings || panel.EventsMode == EventsDisplayMode.GeomappingSettingsDialog))
			{ 
				((LinkButton)container.GeomappingSettingsViewButton).CssClass = "sel";
			}
			else if (container.ContentViewButton is LinkButton      && !panel.IsWorkingWithEventsScheduler &&
				(panel.Mode == ContentModes.ItemsList    ||                
				panel.Mode == ContentModes.ItemEdit     || 
				panel.Mode == ContentModes.ItemPreview  || 
				panel.Mode == ContentModes.ItemNew      ||
				panel.Mode == ContentModes.ItemsView))
			{ 
				((LinkButton)container.ContentViewButton).CssClass = "sel";
			}

			container.PermissionViewButton.CommandName = "PermissionsView";
			container.PermissionViewButton.Command += button_Command;

			Controls.Add(container);
		}

		#endregion Protected Methods

		#region Private Methods
		/// <summary>
		/// Maps each command name to host modes. GeomappingSettingsView changes only EventsMode and
		/// leaves Mode as it was, and only ContentView clears the scheduler flag. The panel is
		/// refreshed after every command, including unknown ones.
		/// </summary>
		void button_Command(object sender, CommandEventArgs e)
		{
			ControlPanel panel = (ControlPanel)ControlPanel;

			switch (e.CommandName)
			{
				case "ContentView":
					panel.EventsMode = EventsDisplayMode.EventsContent;
					panel.Mode = ContentModes.ItemsList;
					panel.IsWorkingWithEventsScheduler = false;
					break;
				case "PermissionsView":
					panel.EventsMode = EventsDisplayMode.EventsContent;
					panel.Mode = ContentModes.PermissionsView;
					break;
				case "CategoriesView":
					panel.EventsMode = EventsDisplayMode.EventsContent;
					panel.Mode = ContentModes.CategoriesView;
					break;
				case "TagsView":
					panel.EventsMode = EventsDisplayMode.EventsContent;
					panel.Mode = ContentModes.TagsView;
					break;
				case "ViewComments":
					panel.EventsMode = EventsDisplayMode.EventsContent;
					panel.Mode = ContentModes.CommentsView;
					break;
				case "GeomappingSettingsView":
					panel.EventsMode = EventsDisplayMode.GeomappingSettings;
					break;
			}
			panel.Refresh();

			// Only the direct children of the template's first control are visited. The LinkButton
			// whose ID matches the sender gets "sel", and every other LinkButton found there has
			// its class cleared.
			foreach (Control control in container.Controls[0].Controls)
			{
				if (control is System.Web.UI.WebControls.LinkButton)
				{
					LinkButton lnk = (System.Web.UI.WebControls.LinkButton)control;

					if (lnk.ID == ((Control)sender).ID)
					{
						lnk.CssClass = "sel";
					}
					else
					{
						lnk.CssClass = "";
					}
				}
			}
		}
		private void Providers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The new selection is stored in providerName, and therefore in control state, passed
			// to the host panel, and the children are rebuilt so the template and buttons match
			// the new provider.
			providerName = ((ListControl)sender).SelectedValue;
			ControlPanel panel = (ControlPanel)ControlPanel;
			panel.ProviderName = providerName;
			this.RecreateChildControls();
		}
		#endregion Private Methods



		#region DefaultItemTemplate
		/// <summary>
		/// Fallback layout that provides the IDs Container looks up: a "providersList" drop-down
		/// that posts back on change, plus "contentViewButton" and "permissionViewButton" links. It
		/// contains none of the optional controls, so those stay null.
		/// </summary>
		private class DefaultItemTemplate : ITemplate
		{
			#region Methods
			public void InstantiateIn(Control container)
			{
				HtmlGenericControl div = new HtmlGenericControl("div");
				container.Controls.Add(div);

				DropDownList ddl = new DropDownList();
				ddl.ID = "providersList";
				ddl.AutoPostBack = true;
				div.Controls.Add(ddl);

				HtmlGenericControl fieldset = new HtmlGenericControl("fieldset");
				div.Controls.Add(fieldset);

				HtmlGenericControl legend = new HtmlGenericControl("legend");
				legend.InnerText = Resources.Messages.Manage;
				fieldset.Controls.Add(legend);

				HtmlGenericControl ul = new HtmlGenericControl("ul");
				fieldset.Controls.Add(ul);

				HtmlGenericControl li = new HtmlGenericControl("li");
				ul.Controls.Add(li);

				LinkButton button = new LinkButton();
				button.Text = Resources.Messages.Events;
				button.ID = "contentViewButton";
				li.Controls.Add(button);

				li = new HtmlGenericControl("li");
				ul.Controls.Add(li);
				button = new LinkButton();
				button.Text = Resources.Messages.Permissions;
				button.ID = "permissionViewButton";
				li.Controls.Add(button);
			}
			#endregion Methods
		}
		#endregion DefaultItemTemplate

		#region Container Class


		/// <summary>
		/// Wraps the instantiated template and caches lookups of its controls. Required controls
		/// are found on first access, and the optional ones are found all at once in
		/// LoadOptionalControls.
		/// </summary>
		private class Container : Telerik.Cms.Web.UI.GenericContainer<CommandPanel>
		{
			#region Constructors

			public Container(CommandPanel owner)
				: base(owner)
			{
			}

			#endregion Constructors

			private bool optionalControlsLoaded;
			private ListControl providersList;
			private IButtonControl commentsLink;
			private Control providersPanel;
			private IButtonControl contentViewButton;
			private IButtonControl permissionViewButton;
			private IButtonControl categoriesViewButton;
			private IButtonControl tagsViewButton;

			private IButtonControl geomappingSettingsViewButton;			

			#region Properties

			public IButtonControl ContentViewButton
			{
				get
				{
					if (contentViewButton == null)
					{
						contentViewButton = (IButtonControl)FindControl(typeof(IButtonControl), "contentViewButton", true);
					}
					return contentViewButton;
				}

			}

			public IButtonControl PermissionViewButton
			{
				get
				{
					if (permissionViewButton == null)
					{
						permissionViewButton = (IButtonControl)FindRequiredControl<Control>("permissionViewButton");
					}
					return permissionViewButton;
				}

			}

			public ListControl ProvidersList
			{
				get
				{
					if (providersList == null)
					{
						providersList = FindRequiredControl<ListControl>("providersList");
					}
					return providersList;
				}

			}

			public IButtonControl CommentsLink
			{
				get
				{
					LoadOptionalControls();
					return commentsLink;
				}

			}

			public IButtonControl CategoriesViewButton
			{
				get
				{
					LoadOptionalControls();
					return categoriesViewButton;
				}
			}

			public IButtonControl TagsViewButton
			{
				get
				{
					LoadOptionalControls();
					return tagsViewButton;
				}
			}

			public IButtonControl GeomappingSettingsViewButton
			{
				get
				{
					LoadOptionalControls();
					return geomappingSettingsViewButton;
				}
			}

			public Control ProvidersPanel
			{
				get
				{
					LoadOptionalControls();
					return providersPanel;
				}
			}
			#endregion Properties

			#region Methods

			/// <summary>
			/// Runs once per container; the flag prevents a missing optional control from being
			/// searched for again on each property read, since a null result alone cannot mark it
			/// as loaded.
			/// </summary>
			void LoadOptionalControls()
			{
				if (!optionalControlsLoaded)
				{
					commentsLink = (IButtonControl)FindControl(typeof(IButtonControl), "commentsLink", false);
					// These casts assume that any control found under these IDs implements
					// IButtonControl.
					tagsViewButton = (IButtonControl)FindOptionalControl<Control>("tagsView");
					categoriesViewButton = (IButtonControl)FindOptionalControl<Control>("categoriesView");
					geomappingSettingsViewButton = (IButtonControl)FindOptionalControl<Control>("geomappingSettingsView");
					providersPanel = FindOptionalControl<Control>("providersPanel");
					optionalControlsLoaded = true;
				}
			}

			#endregion Methods
		}

		#endregion Container Class
	}
}
