/*
 * Backend editor for event content items, built on the generic content item editor and hosted by
 * EventsItemsView. Each control property searches the template by an EventsManager field name.
 * Binding the form fills the date pickers, either from the item's metadata or from defaults for a
 * new item, and hands the address controls to the geomapping editor. Saving is allowed only when
 * the event start is before its end and publication is before expiry; otherwise an error is shown
 * instead. Pre-render adds a script that shows or hides the state row from the selected country.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Web;
using Telerik.Events.Resources;
using Telerik.Security;
using Telerik.Web.UI;
using Telerik.Cms.Engine.WebControls;

namespace Telerik.Events.WebControls.Admin
{
    public class EventsItemEdit: ContentItemEdit<EventsItemsView>
    {
        /// <summary>
        /// The same embedded template name goes to the WebSysTemplate attribute and to
        /// LayoutTemplateName, so both point to one template.
        /// </summary>
        public const string EventsItemEditTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemEdit.ascx";
        public const string SelectedCountry = "USA";

        /// <summary>
        /// Gets or sets the layout template path. Has WebSysTemplate attribute associated with it to list in the Template Manager.
        /// </summary>
        /// <value>The layout template path.</value>
        [WebSysTemplate(EventsItemEditTemplateName, "EventsItemEdit_Template_Desc", "/Events/", false, "2009-01-14")]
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

        /// <summary>
        /// Gets the name of the layout template.
        /// </summary>
        /// <value>The name of the layout template.</value>
        protected override string LayoutTemplateName
        {
            get
            {
                return EventsItemEditTemplateName;
            }
        }
        /// <summary>
        /// Gets the events manager.
        /// </summary>
        /// <value>The events manager.</value>
        public virtual EventsManager EventsManager
        {
            get
            {
                // Host is the EventsItemsView and its Host is the control panel, so this skips one
                // level and reaches the manager that EventsItemsView.EventsManager would return.
                return Host.Host.EventsManager;
            }
        }

        protected virtual MessageControl MessageCtrl
        {
            get
            {
                // Like every lookup property here, this searches the container on each read with
                // no caching; the true argument marks the control as one the template must hold.
                return Container.GetControl<MessageControl>("message1", true);
            }
        }

        protected virtual ITextControl Street
        {
            get
            {
                // Address and date controls are found depth-first by the EventsManager field
                // names, so template control IDs must equal those names.
                return Container.GetControl<ITextControl>(EventsManager.StreetField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual ITextControl City
        {
            get
            {
                return Container.GetControl<ITextControl>(EventsManager.CityField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual ListControl Country
        {
            get
            {
                return Container.GetControl<ListControl>(EventsManager.CountryField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual ListControl State
        {
            get
            {
                return Container.GetControl<ListControl>(EventsManager.StateField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual HtmlGenericControl LiState
        {
            get
            {
                // Optional lookup: without "liState" in the template, GetScript names no state
                // row and the script leaves the page as it is.
                return Container.GetControl<HtmlGenericControl>("liState", false, TraverseMethod.DepthFirst);
            }
        }

        protected virtual RadDatePicker EventStart
        {
            get
            {
                return Container.GetControl<RadDatePicker>(EventsManager.EventStartField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual RadDatePicker EventEnd
        {
            get
            {
                return Container.GetControl<RadDatePicker>(EventsManager.EventEndField, true, TraverseMethod.DepthFirst);
            }
        }

        protected virtual RadDatePicker PublicationDate
        {
            get
            {
                // Publication and expiry pickers are optional lookups (false), which is why
                // SetContentForm and SaveContent check them for null.
                return Container.GetControl<RadDatePicker>(EventsManager.PublicationDateField, false, TraverseMethod.DepthFirst);
            }
        }

        protected virtual RadDatePicker ExpirationDate
        {
            get
            {
                return Container.GetControl<RadDatePicker>(EventsManager.ExpirationDateField, false, TraverseMethod.DepthFirst);
            }
        }

        public GeomappingEditor GeomappingData
        {
            // Required lookup; SetContentForm uses it with no null check.
            get { return Container.GetControl<GeomappingEditor>(EventsManager.GeomappingDataField, true, TraverseMethod.DepthFirst); }
        }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (Page != null)
            {
                // The type-and-key pair lets ASP.NET register the showState block once per page,
                // even if pre-render runs for several instances.
                Page.ClientScript.RegisterClientScriptBlock(typeof(EventsItemEdit),"showStateScript", GetScript(),true);
            }
        }

        /// <summary>
        /// One captured time feeds both the start default and the end default, so a new event
        /// opening at 10:15 gets 10:15 to 11:15.
        /// </summary>
        private DateTime newEventStart = DateTime.Now;

        protected override IContent SetContentForm(IContent cnt)
        {
            // The base binding runs first, and the pickers are then overwritten with typed dates.
            // A null cnt means a new item and selects the defaults.
            IContent retVal = base.SetContentForm(cnt);

            if(EventStart != null)
            {
                if (cnt != null)
                {
                    // When the metadata is absent the picker keeps its current value. A present
                    // value must be a DateTime, or the cast fails.
                    Object meta = cnt.GetMetaData(EventsManager.EventStartField);
                    if (meta != null)
                    {
                        SetDate((DateTime)meta, EventStart);
                    }
                }
                else
                {
                    EventStart.SelectedDate = newEventStart;
                }
            }

            if (EventEnd != null)
            {
                if (cnt != null)
                {
                    Object meta = cnt.GetMetaData(EventsManager.EventEndField);
                    if (meta != null)
                    {
                        SetDate((DateTime)meta, EventEnd);
                    }
                }
                else
                {
                    EventEnd.SelectedDate = newEventStart.AddHours(1.0);
                }
            }

            if (PublicationDate != null)
            {
                if (cnt != null)
                {
                    Object meta = cnt.GetMetaData(EventsManager.PublicationDateField);
                    if (meta != null)
                    {
                        SetDate((DateTime)meta, PublicationDate);
                    }
                }
                else
                {
                    PublicationDate.SelectedDate = DateTime.Now;
                }
            }

            if (ExpirationDate != null)
            {
                if (cnt != null)
                {
                    Object meta = cnt.GetMetaData(EventsManager.ExpirationDateField);
                    if (meta != null)
                    {
                        SetDate((DateTime)meta, ExpirationDate);
                    }
                }
                else
                {
                    // A new item's expiry defaults to the latest date this picker accepts.
                    ExpirationDate.SelectedDate = ExpirationDate.MaxDate;
                }
            }

            // Calls the showState function that the OnPreRender script defines, so the state row
            // updates as soon as the country changes.
            Country.Attributes.Add("onchange", "showState();");

            // The geomapping editor reads the address from these same controls, so they must be
            // assigned before it is used.
            GeomappingData.Street = Street;
            GeomappingData.City = City;
            GeomappingData.Country = Country;
            GeomappingData.State = State;

            // This handler runs on every call to SetContentForm.
            GeomappingData.ShowGeomappingSettings += new EventHandler(GeomappingData_ShowGeomappingSettings);

            return retVal;
        }

        /// <summary>Gets the list command for the items view.</summary>
        protected override string GetListCommand()
        {
            return this.CreateHostViewCommand<EventsItemsList>();
        }

        /// <summary>Gets the history command.</summary>
        protected override string GetHistoryCommand(Guid itemId)
        {
            return this.CreateHostViewCommand<EventsItemHistory>(itemId.ToString());
        }

        /// <summary>Gets the preview command.</summary>
        protected override string GetPreviewCommand(Guid itemId)
        {
            return this.CreateHostViewCommand<EventsItemPreview>(itemId.ToString());
        }

        protected override void DemandPermission(int right)
        {
            // Demand methods take a right and optionally the item's current state; the bool
            // overloads below return the result of CheckDemand instead.
            this.Host.EventsManager.GetPermission(right).Demand();
        }

        protected override void DemandPermission(int right, IContent currState)
        {
            this.Host.EventsManager.GetPermission(currState, right).Demand();
        }

        protected override bool CheckPermission(int right, IContent currState)
        {
            return this.Host.EventsManager.GetPermission(currState).CheckDemand(right);
        }

        public override bool CheckPermission(Guid contentOwnerId, int requestRights)
        {
            return this.Host.EventsManager.GetPermission(contentOwnerId, requestRights).CheckDemand();
        }

        protected override void SaveContent()
        {
            // Unlike the pre-render checks, this assumes both event pickers exist; the optional
            // publication and expiry pickers are compared only when the template has both.
            if (EventStart.DateInput.SelectedDate >= EventEnd.DateInput.SelectedDate)
            {
                // The test is >=, so a start equal to the end (both 10:00) also fails. Only the
                // first broken rule is reported, and nothing is saved.
                MessageCtrl.Message = Messages.EventStartSmallerThanEventEnd;
                MessageCtrl.Mode = MessageMode.Error;
            }
            else if (PublicationDate != null && ExpirationDate != null && PublicationDate.DateInput.SelectedDate >= ExpirationDate.SelectedDate)
            {
                MessageCtrl.Message = Messages.PublicationDateSmallerThanExpirationDate;
                MessageCtrl.Mode = MessageMode.Error;
            }
            else
            {
                // The base save runs only when both date rules pass.
                base.SaveContent();
            }
        }

        #region Private Methods

        private string GetScript()
        {
            // The script shows the state row when the country value is empty or 'USA' and hides it
            // otherwise. It runs on window load through attachEvent, addEventListener or, failing
            // both, window.onload.
            string script = "function showState()"+
                            "{" +
                            "var country = document.getElementById('"+ Country.ClientID + "');" +
                            "var state = document.getElementById('" + (LiState == null ? String.Empty : LiState.ClientID) + "');" +
                            "if(country && state) " +
                            "{" +
                            "if(country.value == '' || country.value == 'USA') " +
                            "{state.style.display = 'block';}" +
                            "else " +
                            "{state.style.display = 'none';}" +
                            "}" +
                            "}" +
                            "if (window.attachEvent) " +
                            "{" +
                            "window.attachEvent('onload', showState);" +
                            "}" +
                            "else if (window.addEventListener) " +
                            "{" +
                            "window.addEventListener('load', showState, false);" +
                            "}" +
                            "else " +
                            "{" +
                            "window.onload = showState;"+
                            "}";

            return script;
        }

        /// <summary>
        /// Clamps the date into the picker's MinDate to MaxDate range before assigning it. For
        /// example, a stored date before MinDate is shown as MinDate.
        /// </summary>
        private void SetDate(DateTime dt, RadDatePicker rdp)
        {
            if (dt < rdp.MinDate)
            {
                dt = rdp.MinDate;
            }
            else if (dt > rdp.MaxDate)
            {
                dt = rdp.MaxDate;
            }

            rdp.SelectedDate = dt;
        }

        #endregion

        #region GeomappingData

        private void GeomappingData_ShowGeomappingSettings(object sender, EventArgs e)
        {
            Guid itemId = Guid.Empty;
            if (DataItemId != Guid.Empty)
            {
                itemId = DataItemId;
            }

            // Opens the geomapping settings view under the control panel, passing the current item
            // id as a string, or the empty Guid when there is no item.
            NavigateRootViewCommand(itemId.ToString(), typeof(EventsControlPanel), typeof(GeomappingSettingsView<EventsControlPanel>));
        }
        #endregion
    }
}
