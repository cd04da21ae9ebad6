using System;
using System.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Events.Resources;
using Telerik.Framework.Web;
using Telerik.Security;

namespace Telerik.Events.WebControls.Admin
{
    /// <summary>
    /// Lists events, with a link to a calendar view next to the plain list.
    /// </summary>
    public class EventsItemsList : ContentItemsList<EventsItemsView>
    {
        protected const string EventsListTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemsList.ascx";
        /// <summary>
        /// Gets or sets the layout template path. Has WebSysTemplate attribute associated with it to list in the Template Manager.
        /// </summary>
        /// <value>The layout template path.</value>
        [WebSysTemplate(EventsListTemplateName, "EventsItemsList_Template_Desc", "/Events/", false, "2009-01-14")]
        public override string LayoutTemplatePath
        {
            get
            {
                return base.LayoutTemplatePath;
            }
            set
            {
                base.LayoutTemplatePath = value;
            }
        }
        protected override string LayoutTemplateName
        {
            get
            {
                return EventsListTemplateName;
            }
        }
		/// <summary>
        /// Gets the content manager.
		/// </summary>
		/// <value>The manager.</value>
		public override ContentManager Manager
		{
			get
			{
				return Host.Manager;
			}
		}

		/// <summary>
		/// Gets the name of the provider.
		/// </summary>
		/// <value>The name of the provider.</value>
		public override string ProviderName
		{
            get { return  Manager.Provider.Name; }
		}

        /// <summary>
        /// Cached on first read; "{#ID#}" is a placeholder to be replaced with each row's item ID.
        /// </summary>
        private string itemViewUrl = null;
        public override string ItemViewUrl
        {
            get
            {
                if(itemViewUrl == null)
                {
                    itemViewUrl = CreateHostViewCommand<EventsItemPreview>("{#ID#}");
                }
                return itemViewUrl;
            }
        }

        /// <summary>
        /// Not cached, unlike ItemViewUrl; a fresh command is built on each read.
        /// </summary>
        public override string ItemEditUrl
        {
            get
            {
                return CreateHostViewCommand<EventsItemEdit>("{#ID#}");
            }
        }

        protected virtual HyperLink ListViewCommand
        {
            get
            {
                return Container.GetControl<HyperLink>("listViewCommand", true);
            }
        }

        protected virtual HyperLink SchedulerViewCommand
        {
            get
            {
                return Container.GetControl<HyperLink>("schedulerViewCommand", true);
            }
        }

        #region Methods

        protected override void InitializeControls(Control viewContainer)
        {
            base.InitializeControls(viewContainer);

            this.CreateNewButtonText.Text = Messages.CreateAnEvent;
            // Needs the full root path (panel, host view, scheduler) because the scheduler view is
            // reached from the control panel root, not from this host.
            this.SchedulerViewCommand.NavigateUrl = CreateRootViewCommand(typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsSchedulerView<EventsItemsView>));
        }

        /// <summary>
        /// Gets the new item command.
        /// </summary>
        /// <returns></returns>
        protected override string GetNewItemCommand()
        {
            return this.CreateHostViewCommand<EventsItemNew>();
        }

        /// <summary>
        /// Gets the preview item command.
        /// </summary>
        /// <returns></returns>
        protected override string GetPreviewItemCommand(Guid itemId)
        {
            return this.CreateHostViewCommand<EventsItemPreview>(itemId.ToString());
        }

        /// <summary>
        /// Gets the filtered items list command.
        /// </summary>
        /// <returns></returns>
        protected override string GetFilterListCommand(string filter)
        {
            return this.CreateHostViewCommand<EventsItemsList>(filter);
        }

        /// <summary>
        /// Navigates to the new item view.
        /// </summary>
        protected override void NavigateNewItemCommand()
        {
            this.NavigateHostCommand<EventsItemNew>();
        }

        /// <summary>
        /// Only the right itself is checked here, with no particular item in view.
        /// </summary>
        protected override bool CheckPermission(int right)
        {
            return this.Host.EventsManager.GetPermission(right).CheckDemand();
        }

        #endregion
    }
}
