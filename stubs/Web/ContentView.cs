// Stand-in for the host content-management system that loads the module: its public content
// view (a list of a provider's published items and one item's details), the view's designer base
// and the small services that they use. Not the host's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.ContentViewFiltering;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Security.Permissions;

namespace Telerik.Cms.Engine.WebControls.Categories
{
	/// <summary>A control that shows the items of chosen categories.</summary>
	public interface ICategorizedControl
	{
		string[] SelectedCategories { get; set; }
	}
}

namespace Telerik.Cms.Engine.WebControls
{
	/// <summary>
	/// Shows a provider's published items that pass its filter, each in the item list template,
	/// or, when the query string names an item, that item in the single item template. Template
	/// controls whose ID is a meta key show that field; a HyperLink "Title" links to the details.
	/// </summary>
	public class ContentView : CompositeControl, IFilterableContentControl, Categories.ICategorizedControl
	{
		private ContentManager manager;

		public virtual string ProviderName
		{
			get { return this.ProviderNameImpl; }
			set { this.ViewState["ProviderName"] = value; }
		}

		/// <summary>The set provider, else the default one.</summary>
		protected string ProviderNameImpl
		{
			get { return (string)this.ViewState["ProviderName"] ?? this.GetDefaultContentProvider(); }
		}

		protected virtual string GetDefaultContentProvider()
		{
			return Configuration.ContentSection.Current.DefaultProvider;
		}

		public ContentManager Manager
		{
			get { return this.manager ?? (this.manager = new ContentManager(this.ProviderNameImpl)); }
		}

		public virtual string ItemListTemplatePath
		{
			get { return (string)this.ViewState["ItemListTemplatePath"]; }
			set { this.ViewState["ItemListTemplatePath"] = value; }
		}

		public virtual string SingleItemTemplatePath
		{
			get { return (string)this.ViewState["SingleItemTemplatePath"]; }
			set { this.ViewState["SingleItemTemplatePath"] = value; }
		}

		public virtual string ItemListTemplateName { get; set; }
		public virtual string SingleItemTemplateName { get; set; }

		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual ITemplate ItemListTemplate { get; set; }

		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual ITemplate SingleItemTemplate { get; set; }

		/// <summary>A type of the assembly that holds the embedded templates.</summary>
		public Type AssemblyInfo
		{
			get { return this.GetType(); }
		}

		public Type LocalizationAssemblyInfo
		{
			get { return this.GetType(); }
		}

		/// <summary>The filter statements of the view.</summary>
		public virtual string FilterExpression
		{
			get { return (string)this.ViewState["FilterExpression"] ?? string.Empty; }
			set { this.ViewState["FilterExpression"] = value; }
		}

		public virtual string[] SelectedCategories
		{
			get { return (string[])this.ViewState["SelectedCategories"] ?? new string[0]; }
			set { this.ViewState["SelectedCategories"] = value; }
		}

		public virtual string TagItemKey
		{
			get { return (string)this.ViewState["TagKey"] ?? "Tag"; }
			set { this.ViewState["TagKey"] = value; }
		}

		public virtual string CategoryKey
		{
			get { return (string)this.ViewState["CategoryKey"] ?? "Category"; }
			set { this.ViewState["CategoryKey"] = value; }
		}

		public virtual string ContentItemKey
		{
			get { return (string)this.ViewState["ContentItemKey"] ?? "CntItem"; }
			set { this.ViewState["ContentItemKey"] = value; }
		}

		public virtual string ContentProviderKey
		{
			get { return (string)this.ViewState["ContentProviderKey"] ?? "CntProv"; }
			set { this.ViewState["ContentProviderKey"] = value; }
		}

		public virtual string PageKey
		{
			get { return (string)this.ViewState["PageKey"] ?? "Page"; }
			set { this.ViewState["PageKey"] = value; }
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		protected override void CreateChildControls()
		{
			if (!string.IsNullOrEmpty(this.Page.Request.QueryString[this.ContentItemKey]))
				this.CreateSingleContent();
			else
				this.CreateContentList();
		}

		/// <summary>The base control has no legacy properties that map to statements.</summary>
		protected virtual void BuildFilterFromLegacyProperties()
		{
		}

		/// <summary>The statements of the selected categories and of the category in the query string.</summary>
		protected virtual IMetaSearchInfo[] CreateFilter()
		{
			var statements = this.SelectedCategories.Select(c => (IMetaSearchInfo)new MetaSearchInfo(MetaValueTypes.Taxon, "Category", c)).ToList();
			string category = this.Page == null ? null : this.Page.Request.QueryString[this.CategoryKey];
			if (!string.IsNullOrEmpty(category))
				statements.Add(new MetaSearchInfo(MetaValueTypes.Taxon, "Category", category, SearchCondition.Equal, JoinType.And));
			return statements.ToArray();
		}

		/// <summary>One item container per published item that passes the filter.</summary>
		protected virtual void CreateContentList()
		{
			var filter = this.Manager.GetFilter(this.FilterExpression).Concat(this.CreateFilter()).ToArray();
			foreach (IContent item in this.Manager.GetContent(this.Page.Request.QueryString[this.TagItemKey], ContentStatus.Published, filter))
			{
				GenericContainer container = new GenericContainer();
				this.ItemListTemplate.InstantiateIn(container);
				this.Controls.Add(container);
				this.SetItemMetadata(container, item);
			}
		}

		/// <summary>The item that the query string names, if it is published.</summary>
		protected virtual void CreateSingleContent()
		{
			Guid id;
			IContent item = Guid.TryParse(this.Page.Request.QueryString[this.ContentItemKey], out id) ? this.Manager.GetContent(id) : null;
			if (item == null || item.Status != ContentStatus.Published)
				return;
			GenericContainer container = new GenericContainer();
			this.SingleItemTemplate.InstantiateIn(container);
			this.Controls.Add(container);
			this.SetItemContent(container, item);
		}

		/// <summary>Shows the item's meta fields in the container's controls named by meta key.</summary>
		protected virtual void SetItemMetadata(Control itemContainer, IContent contentItem)
		{
			foreach (IMetaInfo info in this.Manager.MetaKeys.Values)
			{
				Control field = this.FindContentViewControl(info.Key, itemContainer);
				HyperLink link = field as HyperLink;
				if (link != null)
				{
					link.Text = HttpUtility.HtmlEncode(ContentFields.Format(contentItem.GetMetaData(info.Key)));
					link.NavigateUrl = this.Page.Request.Path + "?" + this.ContentProviderKey + "=" + HttpUtility.UrlEncode(contentItem.ProviderName) + "&" + this.ContentItemKey + "=" + contentItem.ID;
				}
				else if (field is ITextControl)
					((ITextControl)field).Text = HttpUtility.HtmlEncode(ContentFields.Format(contentItem.GetMetaData(info.Key)));
			}
		}

		/// <summary>Shows the item's meta fields and its text ("content").</summary>
		protected virtual void SetItemContent(Control itemContainer, IContent contentItem)
		{
			this.SetItemMetadata(itemContainer, contentItem);
			ITextControl content = this.FindContentViewControl("content", itemContainer) as ITextControl;
			if (content != null)
				content.Text = HttpUtility.HtmlEncode(Convert.ToString(contentItem.Content, CultureInfo.InvariantCulture));
		}

		protected Control FindContentViewControl(string id, Control container)
		{
			GenericContainer generic = container as GenericContainer;
			return generic != null ? generic.FindOptionalControl<Control>(id) : container.FindControl(id);
		}
	}
}

namespace Telerik.Cms.Engine.WebControls.Design
{
	/// <summary>
	/// The designer of a content view: its template, the view being designed (Component) and the
	/// PropertyChanged event by which the host applies the change.
	/// </summary>
	public abstract class ContentViewDesignerBase : ViewModeControlBase
	{
		public event EventHandler PropertyChanged;

		/// <summary>The control being designed.</summary>
		public object Component { get; set; }

		public virtual string DesignerTemplatePath
		{
			get { return this.LayoutTemplatePath; }
			set { this.LayoutTemplatePath = value; }
		}

		public virtual string DesignerTemplateName
		{
			get { return null; }
		}

		protected override string LayoutTemplateName
		{
			get { return this.DesignerTemplateName; }
		}

		/// <summary>The manager of the designed view's provider.</summary>
		public ContentManager Manager
		{
			get
			{
				ContentView view = this.Component as ContentView;
				return new ContentManager(view == null ? null : view.ProviderName);
			}
		}

		protected virtual void OnPropertyChanged(EventArgs e)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, e);
		}
	}
}

namespace Telerik.Framework.Web.Design
{
	/// <summary>Names the type of a control's designer.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ControlDesignerAttribute : Attribute
	{
		public ControlDesignerAttribute(string designerTypeName)
		{
			this.DesignerTypeName = designerTypeName;
		}

		public string DesignerTypeName { get; private set; }
	}
}

namespace Telerik.Cms.Common
{
	/// <summary>Marks a template path property with its embedded template.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class WebSysTemplate : Telerik.Web.EmbeddedTemplateAttribute
	{
		public WebSysTemplate(string resourceName, string description, string defaultExtPath, bool isFrontEnd, string lastModified)
			: base(resourceName, description, defaultExtPath, isFrontEnd, lastModified)
		{
		}
	}
}

namespace Telerik.Cms.Web.UI
{
	/// <summary>Names the editor with which the host edits a property.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class WebEditorAttribute : Attribute
	{
		public WebEditorAttribute(string editorTypeName)
		{
			this.EditorTypeName = editorTypeName;
		}

		public string EditorTypeName { get; private set; }
	}

	public delegate void PropertyValueChangedEventHandler(object source, PropertyValueChangedEventArgs e);

	/// <summary>A property's new value from the editor dialog.</summary>
	public class PropertyValueChangedEventArgs : EventArgs
	{
		public PropertyValueChangedEventArgs(string propertyName, object propertyValue)
		{
			this.PropertyName = propertyName;
			this.PropertyValue = propertyValue;
		}

		public string PropertyName { get; private set; }
		public object PropertyValue { get; private set; }
	}

	/// <summary>A plain dialog that edits one property's value in a text box.</summary>
	public class PropertyEditorDialog : CompositeControl
	{
		private TextBox valueBox;

		public event PropertyValueChangedEventHandler PropertyChanged;

		public object TypeContainer { get; set; }

		private string PropertyName
		{
			get { return (string)this.ViewState["PropertyName"]; }
			set { this.ViewState["PropertyName"] = value; }
		}

		/// <summary>Opens the dialog on a property with its current value.</summary>
		public void Show(string propertyName, string editorTypeName, string value, object component)
		{
			this.EnsureChildControls();
			this.PropertyName = propertyName;
			this.valueBox.Text = value;
			this.Visible = true;
		}

		protected override void CreateChildControls()
		{
			this.valueBox = new TextBox { ID = "value" };
			Button ok = new Button { ID = "ok", Text = "OK" };
			ok.Click += (s, e) =>
			{
				if (this.PropertyChanged != null)
					this.PropertyChanged(this, new PropertyValueChangedEventArgs(this.PropertyName, this.valueBox.Text));
				this.Visible = false;
			};
			Button cancel = new Button { ID = "cancel", Text = "Cancel" };
			cancel.Click += (s, e) => this.Visible = false;
			this.Controls.Add(this.valueBox);
			this.Controls.Add(ok);
			this.Controls.Add(cancel);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (this.ViewState["PropertyName"] == null && !this.Page.IsPostBack)
				this.Visible = false;
		}
	}
}

namespace Telerik.Personalization
{
	/// <summary>Values that the site keeps for all users, kept for the life of the application.</summary>
	public class PersonalizationManager
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static readonly PersonalizationManager DefaultInstance = new PersonalizationManager();

		public T GetGlobalValue<T>(string key, T defaultValue)
		{
			lock (this.values)
			{
				object value;
				return this.values.TryGetValue(key, out value) ? (T)value : defaultValue;
			}
		}

		public void SetGlobalValue<T>(string key, T value)
		{
			lock (this.values)
				this.values[key] = value;
		}
	}
}

namespace Telerik.Utilities.Reflection
{
	/// <summary>Converts property values from text.</summary>
	public static class ReflectionHelper
	{
		public static object GetPropertyValueFromString(PropertyDescriptor property, string value)
		{
			return property.Converter.ConvertFromInvariantString(value);
		}
	}
}

namespace Telerik.Cms.Wrapper
{
	/// <summary>The request being served, as the host sees it.</summary>
	public static class CmsContext
	{
		/// <summary>The URL of the current page, or null outside a request.</summary>
		public static CmsUrl CurrentUrl
		{
			get { return HttpContext.Current == null ? null : new CmsUrl(HttpContext.Current.Request.Path); }
		}
	}

	/// <summary>A page's URL.</summary>
	public class CmsUrl
	{
		public CmsUrl(string path)
		{
			this.Path = path;
		}

		/// <summary>The page's path without query string.</summary>
		public string Path { get; private set; }
	}

	/// <summary>Resolves URLs for the visitor's language.</summary>
	public interface IUrlService
	{
		string ResolveLanguageUrl(string url);
	}

	/// <summary>The host's URL services; this site has one language, so there is no language service.</summary>
	public static class UrlServices
	{
		public static IUrlService GetLanguageService()
		{
			return null;
		}
	}
}

namespace Telerik.Cms.Engine
{
	/// <summary>Formats the friendly URLs of content items.</summary>
	public static class ContentUrlRewriterService
	{
		public enum FormatOptions
		{
			Short,
			Full
		}

		/// <summary>The query string that names an item: "provider=...&amp;id=...".</summary>
		public static string FormatURL(IContent content, ContentProvider provider, FormatOptions options)
		{
			return "CntProv=" + HttpUtility.UrlEncode(provider.Name) + "&CntItem=" + content.ID;
		}
	}
}
