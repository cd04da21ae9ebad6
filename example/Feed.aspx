<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Xml" %>
<%@ Import Namespace="Telerik.Rss" %>
<%-- The host's feed address: writes the events feed as RSS 2.0 from the module's feed provider,
     with the settings that RssSettings.aspx saved (kept for the life of the application). --%>
<script runat="server">
	private RssProviderInfo info;
	private Telerik.Cms.Engine.RssChannelProvider provider;
	private IList<RssItem> items;

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		this.info = new Telerik.Events.EventsModule().GetRssProviders()[0];
		var saved = (IDictionary<string, string>)AppDomain.CurrentDomain.GetData("RssFeed.Settings");
		this.provider = (Telerik.Cms.Engine.RssChannelProvider)Activator.CreateInstance(Type.GetType(this.info.ProviderType, true));
		// A copy: the provider adds its own settings to the ones it is given.
		this.provider.Initialize(new Dictionary<string, string>(saved ?? this.info.Settings));
		this.items = this.provider.GetRssItems(this.Request.QueryString);
		this.Response.ContentType = "text/xml";
	}

	protected override void Render(HtmlTextWriter output)
	{
		using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { Indent = true }))
		{
			writer.WriteStartElement("rss");
			writer.WriteAttributeString("version", "2.0");
			writer.WriteStartElement("channel");
			writer.WriteElementString("title", this.provider.Name);
			writer.WriteElementString("link", this.Request.Url.AbsoluteUri);
			writer.WriteElementString("description", this.provider.Description);
			foreach (RssItem item in this.items)
			{
				writer.WriteStartElement("item");
				writer.WriteElementString("title", item.Title);
				if (!string.IsNullOrEmpty(item.Link))
					writer.WriteElementString("link", new Uri(this.Request.Url, item.Link).AbsoluteUri);
				if (!string.IsNullOrEmpty(item.Description))
					writer.WriteElementString("description", item.Description);
				if (item.PubDate.HasValue)
					writer.WriteElementString("pubDate", item.PubDate.Value.ToUniversalTime().ToString("r"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
</script>
