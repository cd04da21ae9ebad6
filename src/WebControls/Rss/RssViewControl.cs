/*
 * Shows a read-only summary of saved RSS feed settings for events. InitializeSettings stores the
 * settings dictionary, and CreateChildControls later reads it, so settings must be set before
 * child controls are created. CreateChildControls fills named text controls found in a lazily
 * built template container. It turns each raw value into display text through GetValue and hides
 * the provider and summary-length rows when they do not apply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Rss;
using Telerik.Framework.Web;
using Telerik.Cms.Engine;

namespace Telerik.Events.WebControls.Rss
{
    public class RssViewControl : CompositeControl, IRssViewControl
    {
        /// <summary>
        /// The description key passed here is looked up in the events message resources by
        /// WebSysTemplate.
        /// </summary>
        [WebSysTemplate(RssViewControlTemplateName, "RssViewControl_Desc", "/Events", false, "2009-03-07")]
        public string TemplatePath
        {
            get { return itemTemplatePath; }
            set { itemTemplatePath = value; }
        }


        /// <summary>
        /// Embedded template name handed to ControlUtils.GetTemplate through the overridable
        /// LayoutTemplateName.
        /// </summary>
        private const string RssViewControlTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.RssViewSettingsControl.ascx";
        private GenericContainer container;
        private ITemplate itemTemplate;
        private string itemTemplatePath;
        private IDictionary<string, string> settings;

        /// <summary>
        /// Gets the name of the layout template.
        /// </summary>
        /// <value>The name of the layout template.</value>
        protected virtual string LayoutTemplateName
        {
            get { return RssViewControlTemplateName; }
        }

        /// <summary>
        /// Gets the item template.
        /// </summary>
        /// <value>The item template.</value>
        public ITemplate ItemTemplate
        {
            get
            {
                if (itemTemplate == null)
                {
                    // Loaded once and cached; both the template path and the embedded layout name
                    // are passed, with an empty provider name.
                    itemTemplate = ControlUtils.GetTemplate(TemplatePath, LayoutTemplateName,
                        this.GetType(), this.GetType(), this.GetType(), string.Empty);
                }
                return itemTemplate;
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        protected virtual GenericContainer Container
        {
            get
            {
                // The template is instantiated into the container only on first access, so every
                // control accessor below shares one set of child controls.
                if (container == null)
                {
                    container = new GenericContainer();
                    ItemTemplate.InstantiateIn(container);
                }
                return container;
            }
        }

        /// <summary>
        /// Gets the items count.
        /// </summary>
        /// <value>The items count.</value>
        protected virtual ITextControl ItemsCount
        {
            // Control IDs here must match the IDs in the template; each accessor looks its control
            // up in the shared container on every call.
            get { return Container.GetControl<ITextControl>("ItemCount", true); }
        }

        /// <summary>
        /// Gets the length of the summary.
        /// </summary>
        /// <value>The length of the summary.</value>
        protected virtual ITextControl SummaryLength
        {
            get { return Container.GetControl<ITextControl>("SummaryLength", true); }
        }

        /// <summary>
        /// Gets the type of the syndication.
        /// </summary>
        /// <value>The type of the syndication.</value>
        protected virtual ITextControl SyndicationType
        {
            get { return Container.GetControl<ITextControl>("SyndicationType", true); }
        }

        /// <summary>
        /// Gets the single events URL.
        /// </summary>
        /// <value>The single events URL.</value>
        protected virtual ITextControl SingleEventsUrl
        {
            get
            {
                return Container.GetControl<ITextControl>("SingleEventsUrl", true);
            }
        }

        /// <summary>
        /// Gets the selected categories.
        /// </summary>
        /// <value>The selected categories.</value>
        protected virtual ITextControl SelectedCategories
        {
            get
            {
                return Container.GetControl<ITextControl>("SelectedCategories", true);
            }
        }

        /// <summary>
        /// Gets the events provider.
        /// </summary>
        /// <value>The events provider.</value>
        protected virtual ITextControl EventsProvider
        {
            get { return Container.GetControl<ITextControl>("EventsProvider", true); }
        }

        /// <summary>
        /// Gets the events provider LI.
        /// </summary>
        /// <value>The events provider LI.</value>
        protected virtual HtmlGenericControl EventsProviderLi
        {
            get { return Container.GetControl<HtmlGenericControl>("EventsProviderLi", true); }
        }

        /// <summary>
        /// Gets the summary length LI.
        /// </summary>
        /// <value>The summary length LI.</value>
        protected virtual HtmlGenericControl SummaryLengthLi
        {
            get { return Container.GetControl<HtmlGenericControl>("SummaryLengthLi", true); }
        }

        /// <summary>
        /// When overridden in a derived class, creates the <see cref="T:System.Web.UI.WebControls.WebControl"></see> child controls to render.
        /// </summary>
        protected override void CreateChildControls()
        {
            string sumSettingsString;
            SummarySettings sumSettings;
            // With no saved SummarySettings entry the default settings are used, so the length row
            // follows the default mode.
            if (settings.TryGetValue("SummarySettings", out sumSettingsString))
                sumSettings = SummarySettings.Parse(sumSettingsString);
            else
                sumSettings = SummarySettings.Default;
            // Only count mode has a length to show, so only then is the row shown with the count
            // as its text.
            if (sumSettings.Mode == SummarySettings.SummaryMode.Count)
            {
                SummaryLengthLi.Visible = true;
                SummaryLength.Text = sumSettings.Count.ToString();
            }
            else
                SummaryLengthLi.Visible = false;

            // These five keys are read with the indexer, so the dictionary must hold each of them;
            // GetValue then turns empty values into placeholder text.
            EventsProvider.Text = GetValue("ProviderName", settings["ProviderName"]);
            ItemsCount.Text = GetValue("ItemCount", settings["ItemCount"]);
            SyndicationType.Text = GetValue("SyndicationType", settings["SyndicationType"]);
            SingleEventsUrl.Text = GetValue("ItemUrl", settings["ItemUrl"]);
            SelectedCategories.Text = GetValue("FilterExpr", settings["FilterExpr"]);         

            // GetValue returns an empty string for a missing provider, and that empty text is what
            // hides the provider row here.
            if (string.IsNullOrEmpty(EventsProvider.Text))
                EventsProviderLi.Visible = false;
            // GetValue has already replaced the raw type with localized text, so the comparison is
            // against the localized summary label. Any other type hides the length row even in
            // count mode; for example, a saved type of Full shows no length.
            if (SyndicationType.Text != Telerik.Events.Resources.Messages.SummaryDD)
                SummaryLengthLi.Visible = false;
            Controls.Add(Container);
        }

        /// <summary>
        /// Maps a raw setting to display text by key, and unknown keys give an empty string. Empty
        /// values give the NotSet message, except that an empty provider stays empty and empty
        /// categories show the all-events message.
        /// </summary>
        private string GetValue(string key, string value)
        {
            switch (key)
            {
                case "ProviderName":
                    if (!string.IsNullOrEmpty(value))
                        return value;
                    else
                        return string.Empty;
                case "ItemUrl":
                    if (!string.IsNullOrEmpty(value))
                        return value;
                    else
                        return Resources.Messages.NotSet;
                case "FilterExpr":
                    StringBuilder sb = new StringBuilder();
                    if (!string.IsNullOrEmpty(value))
                    {     
                        // Categories are stored joined by semicolons; each one is appended
                        // followed by a comma and a space.
                        string[] catList = value.Split(';');
                        foreach (string cat in catList)
                        {
                            sb.Append(cat);
                            sb.Append(", ");
                        }
                        // Cutting from the last comma drops the final separator: "Music;Sports"
                        // becomes "Music, Sports, " and then "Music, Sports".
                        return sb.ToString().Remove(sb.ToString().LastIndexOf(','));
                    }
                    else
                        return Resources.Messages.AllEvents;
                case "SummarySettings":
                    if (!string.IsNullOrEmpty(value))
                        return value;
                    else
                        return Resources.Messages.NotSet;
                case "SyndicationType":
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Stored values are SyndicationType enum names, and each known one maps to
                        // the same label used in the settings drop-down.
                        switch (value)
                        {
                            case "Full":
                                return Resources.Messages.FullDD;
                            case "Summary":
                                return Resources.Messages.SummaryDD;
                            case "TitleOnly":
                                return Resources.Messages.TitleOnlyDD;
                        }
                        // A non-empty value that matches no known name yields an empty string,
                        // unlike an empty value, which yields NotSet.
                        return string.Empty;
                    }
                    return Resources.Messages.NotSet;
                case "ItemCount":
                    if (!string.IsNullOrEmpty(value))
                        return value;
                    else
                        return Resources.Messages.NotSet;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Initializes the settings.
        /// </summary>
        /// <param name="rssSettings">The rss settings.</param>
        public void InitializeSettings(IDictionary<string, string> rssSettings)
        {
            // Keeps the dictionary by reference; it must be called before CreateChildControls,
            // which reads it.
            settings = rssSettings;
        }
    }
}
