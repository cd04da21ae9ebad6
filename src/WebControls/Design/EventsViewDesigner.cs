/*
 * Designs an EventsView. After the base builds the designer's controls from its template, it
 * searches that tree for a create-event link and a time selector. The link stays only when the
 * Modify permission demand passes, and it then sends the top window to the events module page. The
 * selector starts from the view's past, current and future flags. Its Changed event writes the new
 * choice back into the view's filter and flags, then raises OnPropertyChanged.
 */
#region Using directives

using Telerik.Cms.Common;
using Telerik.Cms.Engine.WebControls.Design.Selectors;
using Telerik.Cms.Engine.WebControls.Design;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.WebControls.Design;
using Telerik.Events.WebControls.Admin;
using Telerik.Events.WebControls.Design.Selectors;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

#endregion

namespace Telerik.Events.WebControls.Design
{
    /// <summary>
    /// A class representing designer for the <see cref="EventsView"/> control
    /// </summary>
    public class EventsViewDesigner : Telerik.Cms.Engine.WebControls.Design.ContentViewDesignerBase
    {
        /// <summary>
        /// Contains an id for the associated embedded template
        /// </summary>
        public const string EventsViewControlDesignerTemplate = "Telerik.Events.Resources.ControlTemplates.Backend.Design.EventsViewControlDesigner.ascx";

        #region Properties

        /// <summary>
        /// Gets or sets the path of the template used for the rendering of the control.
        /// </summary>
        [Telerik.Cms.Common.WebSysTemplate(EventsViewControlDesignerTemplate,
            "EventsView_ItemTemplate_Desc",
            "/Events",
            false,
            "2009-02-03")]
        public override string DesignerTemplatePath
        {
            get
            {
                return base.DesignerTemplatePath;
            }
            set
            {
                base.DesignerTemplatePath = value;
            }
        }

        /// <summary>
        /// Gets the template name.
        /// </summary>
        public override string DesignerTemplateName
        {
            get { return EventsViewControlDesignerTemplate; }
        }

        #endregion            

        #region Overriden
        protected override void CreateChildControls()
        {
            // Has to run first, because the link and the selector are found by searching the
            // controls the base has just created.
            base.CreateChildControls();

            var createEvent = FindControlRecursive(this, "lnkCreateAnEvent") as HyperLink;
            if (createEvent != null)
            {
                if (Manager.GetPermission(Telerik.Security.Permissions.CrudRights.Modify).CheckDemand())
                {
                    createEvent.NavigateUrl = "#";
                    // The href is only "#". The script sets top.location so the outermost window
                    // is replaced rather than a frame, and return false stops the browser from
                    // following "#".
                    createEvent.Attributes["onclick"] = string.Format("top.location = '{0}'; return false;", this.ResolveClientUrl("~/Sitefinity/Admin/Modules.aspx?module=events"));
                }
                else
                {
                    createEvent.Visible = false;
                }
            }

            this.timeSelector = FindTimeSelector(this) as TimeSelector;
            if (this.timeSelector != null)
            {
                // The handler is attached to whichever selector the search finds on this call.
                this.timeSelector.Changed += new TimeSelector.ChangedEventHandler(timeSelector_Changed);
                var view = Component as EventsView;
                if (view != null)
                {
                    bool showPast = view.GetShowPastEvents();
                    bool showCurrent = view.GetShowCurrentEvents();
                    bool showFuture = view.GetShowFutureEvents();
                    // A view with all three flags off is shown with all three checked. Example:
                    // false, false, false becomes true, true, true, while false, true, false stays
                    // as it is.
                    if (showPast == false && showCurrent == false && showFuture == false)
                    {
                        showPast = true;
                        showCurrent = true;
                        showFuture = true;
                    }
                    this.timeSelector.ShowPastItems = showPast;
                    this.timeSelector.ShowCurrentItems = showCurrent;
                    this.timeSelector.ShowFutureItems = showFuture;
                }
            }
        }

        private Control FindTimeSelector(Control container)
        {
            Control child = null;
            // Searches depth-first in control order, so the first TimeSelector met wins. With none
            // found, it returns null.
            foreach (Control con in container.Controls)
            {
                child = con;
                if (child is TimeSelector)
                {
                    break;
                }
                child = FindTimeSelector(con);
                if (child is TimeSelector)
                {
                    break;
                }
            }
            return child is TimeSelector ? child : null;
        }

        private Control FindControlRecursive(Control container, string id)
        {
            Control child = null;
            foreach (Control con in container.Controls)
            {
                child = con;
                // IDs are compared with ==, so the match is case-sensitive. As in
                // FindTimeSelector, the first match in depth-first order is returned, or null.
                if (child.ID == id)
                {
                    break;
                }
                child = FindControlRecursive(child, id);
                if (child != null && child.ID == id)
                {
                    break;
                }
            }
            return child != null && child.ID == id ? child : null;
        }

        private void Redirect()
        {
            this.NavigateRootViewCommand(typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemNew));
        }

        protected void timeSelector_Changed(object sender, EventArgs e)
        {
            var view = Component as EventsView;
            if (view != null)
            {
                // Values come straight from the checkboxes, so all three unchecked reaches the
                // view as all false; only CreateChildControls turns that into all true.
                view.SetFilterExpression(timeSelector.ShowPastItems, timeSelector.ShowCurrentItems, timeSelector.ShowFutureItems);
                view.ShowPastEvents = timeSelector.ShowPastItems;
                view.ShowCurrentEvents = timeSelector.ShowCurrentItems;
                view.ShowFutureEvents = timeSelector.ShowFutureItems;
                OnPropertyChanged(EventArgs.Empty);
            }
        }

        Telerik.Events.WebControls.Design.Selectors.TimeSelector timeSelector;

        #endregion
    }
}
