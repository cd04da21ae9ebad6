/*
 * Lets the user pick how often an event recurs and keeps the choice as a rule string such as
 * "FREQ=WEEKLY". A template instantiated into a nested container supplies five radio buttons and
 * five pattern controls, which the Frequencies and Patterns arrays line up by index with
 * FrequencyNames. A rule comes in through Text or control state, BindRecurringIntervals checks its
 * button and shows its pattern, and SetSelectedRecurringRule reads the checked button back into
 * the rule. The provider name and the rule are kept in control state, so they survive post backs
 * even with view state off.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Cms.Common;
using Telerik.Framework.Web;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Engine.WebControls;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Security;
using Telerik.Cms.Common.Settings;
using Telerik.Security.Permissions;
using Telerik.Framework.Web.DataSources;
using Telerik.Framework.Data;
using Telerik.Cms.Web.UI.Dialogs;
using Telerik.Cms.Web.UI.WebControls;

#endregion

namespace Telerik.Events.WebControls.Admin
{
    [ParseChildren(true), PersistChildren(false)]
    public class RecurringRuleSelector : CompositeControl, ITextControl
    {
        /// <summary>
        /// When the children exist, reading first re-derives the rule from the checked button, so
        /// it reflects the posted choice; before CreateChildControls it returns the stored value.
        /// Setting only stores the string, and the buttons follow at the next
        /// BindRecurringIntervals, which runs in CreateChildControls and OnPreRender.
        /// </summary>
        public string Text
        {
            get
            {
                this.SetSelectedRecurringRule();
                return this.selectedRecurringRule;
            }
            set
            {
                this.selectedRecurringRule = value;
            }
        }

        /// <summary>
        /// Selects the provider for the manager and for the default template path, and is kept in
        /// control state.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return this.providerName;
            }
            set
            {
                this.providerName = value;
            }
        }

        #region Control properties

        public virtual string LayoutTemplatePath
        {
            get
            {
                // A path set explicitly lives in view state. Otherwise it comes from the
                // provider's settings, with a new manager made on each read, so ProviderName has
                // to be set before the template is loaded.
                object value = this.ViewState["LayoutTemplatePath"];
                if (value != null)
                    return (string)value;

                return new EventsManager(this.providerName).SettingsElement.RecurringRuleSelectorTemplate;
            }
            set
            {
                this.ViewState["LayoutTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ItemTemplate template.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(RecurringIntervalSelectorContainer))]
        [Browsable(false)]
        [DefaultValue(typeof(ITemplate), "")]
        [Description("Layout template")]
        public virtual ITemplate LayoutTemplate
        {
            get
            {
                // Loaded on first read and cached for the life of the instance, so changing
                // LayoutTemplatePath afterwards has no effect unless LayoutTemplate is set again.
                if (this.layoutTemplate == null)
                {
                    this.layoutTemplate = ControlUtils.GetTemplate<DefaultTemplate>(this.LayoutTemplatePath);
                }
                return this.layoutTemplate;
            }
            set
            {
                this.layoutTemplate = value;
            }
        }
        #endregion

        #region Overriden members

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The base method isn't called, so only the id attribute is written, and style or
            // class settings on the control don't reach the div.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // With no children the wrapping div is left out, so an empty selector renders no tag.
            if (this.Controls.Count > 0)
                base.RenderBeginTag(writer);
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            // Uses the same test as RenderBeginTag so the opening and closing tags always pair.
            if (this.Controls.Count > 0)
                base.RenderEndTag(writer);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Control state has to be requested during init on every request for SaveControlState
            // and LoadControlState to run; a control with no page keeps no control state.
            if (this.Page != null)
                this.Page.RegisterRequiresControlState(this);
        }

        protected override object SaveControlState()
        {
            // The slot order, provider name and then rule, must match the reads in
            // LoadControlState.
            object[] state = new object[2];
            state[0] = this.providerName;
            state[1] = this.selectedRecurringRule;
            return state;
        }

        protected override void LoadControlState(object savedState)
        {
            // With no saved state, both fields keep their current values.
            if (savedState != null)
            {
                object[] state = (object[])savedState;
                this.providerName = (string)state[0];
                this.selectedRecurringRule = (string)state[1];
            }
        }

        protected override void CreateChildControls()
        {
            // The manager is reused only while its provider matches ProviderName; a null manager
            // or a changed provider gets a new one.
            if (this.manager == null || this.manager.Content.Provider.Name != this.ProviderName)
                this.manager = new EventsManager(this.ProviderName);
    
            this.container = new RecurringIntervalSelectorContainer(this);

            // The template has to fill the container before binding, because the Frequencies and
            // Patterns lookups find their controls by id inside it.
            this.LayoutTemplate.InstantiateIn(this.container);

            this.BindRecurringIntervals();

            this.Controls.Add(this.container);
        }

        /// <summary>
        /// On a post back the children are bound before the posted frequency is loaded, so the
        /// rule is taken from the checked frequency again and its pattern shown before rendering.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The read has to come before the bind; binding alone would reset the buttons to the
            // rule held before the post back.
            this.SetSelectedRecurringRule();
            this.BindRecurringIntervals();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the current rule: its frequency is checked and only that frequency's pattern is
        /// visible. An empty or unknown rule checks nothing.
        /// </summary>
        private void BindRecurringIntervals()
        {
            RadioButton[] frequencies = this.Frequencies;
            WebControl[] patterns = this.Patterns;
            for (int i = 0; i < frequencies.Length; i++)
            {
                // Example: "FREQ=MONTHLY" equals RulePrefix plus FrequencyNames[3], so only the
                // monthly button is checked and only the monthly pattern is visible.
                // "FREQ=BIWEEKLY" or null matches no index and hides all five. The == comparison
                // is ordinal and case-sensitive, so "freq=daily" matches nothing as well.
                frequencies[i].Checked = this.selectedRecurringRule == RulePrefix + FrequencyNames[i];
                patterns[i].Visible = frequencies[i].Checked;
            }
        }

        /// <summary>
        /// Sets the rule from the checked frequency, as "FREQ=DAILY"; with none checked the rule is
        /// left as it is.
        /// </summary>
        private void SetSelectedRecurringRule()
        {
            // Before the children exist there are no buttons to read, so the stored rule stands,
            // and that is what Text returns early in the life cycle.
            if (this.container == null)
                return;
            RadioButton[] frequencies = this.Frequencies;
            for (int i = 0; i < frequencies.Length; i++)
            {
                // The loop doesn't stop at the first hit, so if more than one button were checked,
                // the one later in the array (the longer frequency) would set the rule.
                if (frequencies[i].Checked)
                    this.selectedRecurringRule = RulePrefix + FrequencyNames[i];
            }
        }

        private RadioButton[] Frequencies
        {
            // A new array is built on every call, in the same order as Patterns and
            // FrequencyNames. Index i means the same frequency in all three, so a new frequency
            // has to be added to all three in the same position.
            get { return new RadioButton[] { this.container.HourlyFrequency, this.container.DailyFrequency, this.container.WeeklyFrequency, this.container.MonthlyFrequency, this.container.YearlyFrequency }; }
        }

        private WebControl[] Patterns
        {
            get { return new WebControl[] { this.container.HourlyPattern, this.container.DailyPattern, this.container.WeeklyPattern, this.container.MonthlyPattern, this.container.YearlyPattern }; }
        }

        private const string RulePrefix = "FREQ=";
        private static readonly string[] FrequencyNames = { "HOURLY", "DAILY", "WEEKLY", "MONTHLY", "YEARLY" };
            
        #endregion

        #region Private fields

        /// <summary>
        /// Kept so that repeated CreateChildControls calls reuse it while the provider stays the
        /// same.
        /// </summary>
        private EventsManager manager;
        private string providerName;
        private RecurringIntervalSelectorContainer container;
        private ITemplate layoutTemplate;
        /// <summary>
        /// Holds the rule in "FREQ=NAME" form, or whatever a caller set through Text. It is saved
        /// in control state.
        /// </summary>
        private string selectedRecurringRule;

        #endregion

        #region Private Classes

        private class DefaultTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                DropDownList dropDown = new DropDownList();
                dropDown.ID = "recurringInterval";
                container.Controls.Add(dropDown);
            }
        }

        #endregion

        #region Container class definition
        /// <summary>
        /// A container control for <see cref="RecurringRuleSelector"/>.
        /// </summary>
        public class RecurringIntervalSelectorContainer : GenericContainer<RecurringRuleSelector>
        {
            #region Contructors

            public RecurringIntervalSelectorContainer(RecurringRuleSelector owner)
                : base(owner)
            {
            }
            #endregion

            #region Properties

            /// <summary>
            /// Gets the hourly frequency radio button.
            /// </summary>
            public RadioButton HourlyFrequency
            {
                get
                {
                    // Each lookup runs once and is then cached. The cast throws
                    // InvalidCastException if the template's control with this id isn't a
                    // RadioButton.
                    if (this.hourlyFrequency == null)
                    {
                        this.hourlyFrequency = (RadioButton)this.FindRequiredControl<Control>("hourlyFrequency");
                    }
                    return this.hourlyFrequency;

                }
            }

            /// <summary>
            /// Gets the daily frequency radio button.
            /// </summary>
            public RadioButton DailyFrequency
            {
                get
                {
                    if (this.dailyFrequency == null)
                    {
                        this.dailyFrequency = (RadioButton)this.FindRequiredControl<Control>("dailyFrequency");
                    }
                    return this.dailyFrequency;
                }
            }
            /// <summary>
            /// Gets the weekly frequency radio button.
            /// </summary>
            public RadioButton WeeklyFrequency
            {
                get
                {
                    if (this.weeklyFrequency == null)
                    {
                        this.weeklyFrequency = (RadioButton)this.FindRequiredControl<Control>("weeklyFrequency");
                    }
                    return this.weeklyFrequency;
                }
            }
            /// <summary>
            /// Gets the monthly frequency radio button.
            /// </summary>
            public RadioButton MonthlyFrequency
            {
                get
                {
                    if (this.monthlyFrequency == null)
                    {
                        this.monthlyFrequency = (RadioButton)this.FindRequiredControl<Control>("monthlyFrequency");
                    }
                    return this.monthlyFrequency;
                }
            }
            /// <summary>
            /// Gets the yearly frequency radio button.
            /// </summary>
            public RadioButton YearlyFrequency
            {
                get
                {
                    if (this.yearlyFrequency == null)
                    {
                        this.yearlyFrequency = (RadioButton)this.FindRequiredControl<Control>("yearlyFrequency");
                    }
                    return this.yearlyFrequency;
                }
            }

            /// <summary>
            /// Gets the hourly pattern control.
            /// </summary>
            public WebControl HourlyPattern
            {
                get
                {
                    // Patterns are cast only to WebControl, so any web control, such as a Panel,
                    // can serve as one. The same caching applies.
                    if (this.hourlyPattern == null)
                    {
                        this.hourlyPattern = (WebControl)this.FindRequiredControl<Control>("hourlyPattern");
                    }
                    return this.hourlyPattern;
                }
            }

            /// <summary>
            /// Gets the daily pattern control.
            /// </summary>
            public WebControl DailyPattern
            {
                get
                {
                    if (this.dailyPattern == null)
                    {
                        this.dailyPattern = (WebControl)this.FindRequiredControl<Control>("dailyPattern");
                    }
                    return this.dailyPattern;
                }
            }

            /// <summary>
            /// Gets the weekly pattern control.
            /// </summary>
            public WebControl WeeklyPattern
            {
                get
                {
                    if (this.weeklyPattern == null)
                    {
                        this.weeklyPattern = (WebControl)this.FindRequiredControl<Control>("weeklyPattern");
                    }
                    return this.weeklyPattern;
                }
            }

            /// <summary>
            /// Gets the monthly pattern control.
            /// </summary>
            public WebControl MonthlyPattern
            {
                get
                {
                    if (this.monthlyPattern == null)
                    {
                        this.monthlyPattern = (WebControl)this.FindRequiredControl<Control>("monthlyPattern");
                    }
                    return this.monthlyPattern;
                }
            }

            /// <summary>
            /// Gets the yearly pattern control.
            /// </summary>
            public WebControl YearlyPattern
            {
                get
                {
                    if (this.yearlyPattern == null)
                    {
                        this.yearlyPattern = (WebControl)this.FindRequiredControl<Control>("yearlyPattern");
                    }
                    return this.yearlyPattern;
                }
            }

            #endregion

            #region Private Fields

            private RadioButton hourlyFrequency;
            private RadioButton dailyFrequency;
            private RadioButton weeklyFrequency;
            private RadioButton monthlyFrequency;
            private RadioButton yearlyFrequency;
            private WebControl hourlyPattern;
            private WebControl dailyPattern;
            private WebControl weeklyPattern;
            private WebControl monthlyPattern;
            private WebControl yearlyPattern;
            #endregion
        }
        #endregion
    }
}
