// Stand-in for the Telerik.Web.UI tab strip used by the host module: a small working
// replacement written for this project, not the real product. Each tab is a postback link
// whose event argument is the tab's index.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>One tab of a <see cref="RadTabStrip"/>.</summary>
	public class RadTab
	{
		public string Text { get; set; }

		public string Value { get; set; }

		public bool Selected { get; set; }
	}

	public class RadTabStripEventArgs : EventArgs
	{
		public RadTabStripEventArgs(RadTab tab)
		{
			Tab = tab;
		}

		/// <summary>The clicked tab.</summary>
		public RadTab Tab { get; private set; }
	}

	public delegate void RadTabStripEventHandler(object sender, RadTabStripEventArgs e);

	/// <summary>Row of tabs; clicking one selects it and raises <see cref="TabClick"/>.</summary>
	[ParseChildren(true), PersistChildren(false)]
	public class RadTabStrip : WebControl, IPostBackEventHandler
	{
		private readonly List<RadTab> tabs = new List<RadTab>();
		private int selectedIndex = -1;

		public RadTabStrip()
			: base(HtmlTextWriterTag.Div)
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public List<RadTab> Tabs
		{
			get { return tabs; }
		}

		/// <summary>Index of the selected tab, or -1.</summary>
		public int SelectedIndex
		{
			get
			{
				int index = tabs.FindIndex(t => t.Selected);
				if (index >= 0)
					return index;
				return selectedIndex < tabs.Count ? selectedIndex : -1;
			}
			set
			{
				selectedIndex = value;
				for (int i = 0; i < tabs.Count; i++)
					tabs[i].Selected = i == value;
			}
		}

		public event RadTabStripEventHandler TabClick;

		public void RaisePostBackEvent(string eventArgument)
		{
			Page.ClientScript.ValidateEvent(UniqueID, eventArgument);
			int index;
			if (!Int32.TryParse(eventArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index >= tabs.Count)
				return;

			SelectedIndex = index;
			if (TabClick != null)
				TabClick(this, new RadTabStripEventArgs(tabs[index]));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null)
				Page.ClientScript.GetPostBackEventReference(this, String.Empty);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			int selected = SelectedIndex;
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			for (int i = 0; i < tabs.Count; i++)
			{
				if (i == selected)
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "rtsSelected");
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				writer.AddAttribute(HtmlTextWriterAttribute.Href,
					Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString(CultureInfo.InvariantCulture), true));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(HttpUtility.HtmlEncode(tabs[i].Text));
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
