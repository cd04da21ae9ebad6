// Stand-in for the host content-management system that loads the module: its admin views. A
// view may host child views; the current view's path and parameter travel in the page's query
// string, so every command is a URL of this page. Not the host's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine;

namespace Telerik.Cms.Web.UI
{
	/// <summary>What a view knows of its place: its host, its depth and its child views.</summary>
	public abstract class ViewModeControlBase : CompositeControl
	{
		/// <summary>Query-string keys of the view path, its parameter, the provider and a message.</summary>
		public const string ViewKey = "view";
		public const string ParameterKey = "param";
		public const string ProviderKey = "provider";
		public const string MessageKey = "msg";

		private readonly List<ViewInfo> views = new List<ViewInfo>();
		private GenericContainer container;
		private ITemplate layoutTemplate;

		internal Control HostControl { get; set; }
		internal int Depth { get; set; }

		/// <summary>A registered child view.</summary>
		public class ViewInfo
		{
			public Type ViewType;
			public string Title;
			public string Description;
			public string Name;
		}

		public IList<ViewInfo> Views
		{
			get { return this.views; }
		}

		public virtual string Title
		{
			get { return (string)this.ViewState["Title"] ?? string.Empty; }
			set { this.ViewState["Title"] = value; }
		}

		public virtual string LayoutTemplatePath
		{
			get { return (string)this.ViewState["LayoutTemplatePath"]; }
			set { this.ViewState["LayoutTemplatePath"] = value; }
		}

		protected virtual string LayoutTemplateName
		{
			get { return null; }
		}

		protected virtual string AdditionalTemplateKey
		{
			get { return string.Empty; }
		}

		/// <summary>The container with the layout template instantiated in it.</summary>
		protected GenericContainer Container
		{
			get
			{
				if (this.container == null)
				{
					this.container = new GenericContainer();
					if (this.layoutTemplate == null)
						this.layoutTemplate = ControlUtils.GetTemplate(this.LayoutTemplatePath, this.LayoutTemplateName, this.GetType(), this.GetType(), this.GetType(), this.AdditionalTemplateKey);
					this.layoutTemplate.InstantiateIn(this.container);
				}
				return this.container;
			}
		}

		/// <summary>The root of the views: the panel on the page.</summary>
		protected ViewModeControlBase Root
		{
			get
			{
				ViewModeControlBase view = this;
				while (view.HostControl is ViewModeControlBase && view.HostControl != view)
					view = (ViewModeControlBase)view.HostControl;
				return view;
			}
		}

		/// <summary>The parameter of the current view from the query string.</summary>
		protected string Parameter
		{
			get { return this.Page.Request.QueryString[ParameterKey]; }
		}

		/// <summary>The item that the parameter names, or Guid.Empty.</summary>
		protected Guid DataItemId
		{
			get
			{
				Guid id;
				return Guid.TryParse(this.Parameter, out id) ? id : Guid.Empty;
			}
		}

		/// <summary>The provider that the root panel shows.</summary>
		protected virtual string CurrentProviderName
		{
			get { return this.Root == this ? null : this.Root.CurrentProviderName; }
		}

		protected virtual void CreateViews()
		{
		}

		protected void AddView<TView>() where TView : Control, new()
		{
			this.AddView<TView>(null, null, null, null, null);
		}

		protected void AddView<TView>(string parent, string title, string description, string name, ResourceManager resources) where TView : Control, new()
		{
			this.views.Add(new ViewInfo
			{
				ViewType = typeof(TView),
				Title = title == null ? KeyOf(typeof(TView)) : (resources == null ? title : resources.GetString(title) ?? title),
				Description = description == null || resources == null ? description : resources.GetString(description) ?? description,
				Name = name ?? KeyOf(typeof(TView))
			});
		}

		protected virtual void InitializeControls(Control viewContainer)
		{
		}

		/// <summary>Shows the child view that the path names (the first by default), or the template.</summary>
		protected override void CreateChildControls()
		{
			this.Controls.Clear();
			this.views.Clear();
			this.CreateViews();
			if (this.views.Count > 0)
			{
				string[] path = (this.Page.Request.QueryString[ViewKey] ?? string.Empty).Split('/');
				string key = path.Length > this.Depth ? path[this.Depth] : null;
				ViewInfo info = this.views.FirstOrDefault(v => KeyOf(v.ViewType) == key) ?? this.views[0];
				ViewModeControlBase view = (ViewModeControlBase)Activator.CreateInstance(info.ViewType);
				view.ID = "view";
				view.HostControl = this;
				view.Depth = this.Depth + 1;
				this.CreateViewCommands(this.views);
				this.Controls.Add(view);
			}
			else
			{
				this.InitializeControls(this.Container);
				this.Controls.Add(this.Container);
			}
		}

		/// <summary>Lets a panel show the commands of its views.</summary>
		protected virtual void CreateViewCommands(IList<ViewInfo> views)
		{
		}

		/// <summary>Builds the controls again, e.g. after the provider changed.</summary>
		public virtual void Refresh()
		{
			this.ChildControlsCreated = false;
			this.EnsureChildControls();
		}

		/// <summary>The key of a view type in view paths: its name without generic arity.</summary>
		public static string KeyOf(Type viewType)
		{
			string name = viewType.Name;
			int tick = name.IndexOf('`');
			return tick < 0 ? name : name.Substring(0, tick);
		}

		/// <summary>The keys of the views from the root's first child down to this view.</summary>
		private List<string> PathOf(Control view)
		{
			var keys = new List<string>();
			ViewModeControlBase current = view as ViewModeControlBase;
			while (current != null && current.Depth > 0)
			{
				keys.Insert(0, KeyOf(current.GetType()));
				current = current.HostControl as ViewModeControlBase;
			}
			return keys;
		}

		/// <summary>A URL of this page that opens the given view path with a parameter.</summary>
		protected string CreateCommandUrl(IEnumerable<string> path, string parameter, string message)
		{
			string url = this.Page.Request.Path + "?" + ViewKey + "=" + HttpUtility.UrlEncode(string.Join("/", path));
			string provider = this.CurrentProviderName;
			if (!string.IsNullOrEmpty(provider))
				url += "&" + ProviderKey + "=" + HttpUtility.UrlEncode(provider);
			if (!string.IsNullOrEmpty(parameter))
				url += "&" + ParameterKey + "=" + (parameter == "{#ID#}" ? parameter : HttpUtility.UrlEncode(parameter));
			if (!string.IsNullOrEmpty(message))
				url += "&" + MessageKey + "=" + HttpUtility.UrlEncode(message);
			return url;
		}

		/// <summary>The command for a view beside this one, in the same host.</summary>
		protected string CreateHostViewCommand<TView>()
		{
			return this.CreateHostViewCommand<TView>(null);
		}

		protected string CreateHostViewCommand<TView>(string parameter)
		{
			return this.CreateHostViewCommand(typeof(TView), parameter);
		}

		/// <summary>The command for a view of the given type beside this one, in the same host.</summary>
		protected string CreateHostViewCommand(Type viewType, string parameter)
		{
			List<string> path = this.PathOf(this.HostControl);
			path.Add(KeyOf(viewType));
			return this.CreateCommandUrl(path, parameter, null);
		}

		protected void NavigateHostCommand<TView>()
		{
			this.NavigateHostCommand<TView>(null, null);
		}

		protected void NavigateHostCommand<TView>(string parameter)
		{
			this.NavigateHostCommand<TView>(parameter, null);
		}

		protected void NavigateHostCommand<TView>(string parameter, string message)
		{
			List<string> path = this.PathOf(this.HostControl);
			path.Add(KeyOf(typeof(TView)));
			this.Navigate(this.CreateCommandUrl(path, parameter, message));
		}

		/// <summary>The command for a view path from the root (the first type is the root panel).</summary>
		protected string CreateRootViewCommand(params Type[] path)
		{
			return this.CreateRootViewCommand(null, path);
		}

		protected string CreateRootViewCommand(string parameter, params Type[] path)
		{
			return this.CreateCommandUrl(path.Skip(1).Select(KeyOf), parameter, null);
		}

		protected void NavigateRootViewCommand(params Type[] path)
		{
			this.Navigate(this.CreateRootViewCommand(null, path));
		}

		protected void NavigateRootViewCommand(string parameter, params Type[] path)
		{
			this.Navigate(this.CreateRootViewCommand(parameter, path));
		}

		private void Navigate(string url)
		{
			this.Page.Response.Redirect(url, false);
			HttpContext.Current.ApplicationInstance.CompleteRequest();
		}
	}

	/// <summary>A view hosted by <typeparamref name="THost"/>.</summary>
	public abstract class ViewModeControl<THost> : ViewModeControlBase where THost : Control
	{
		/// <summary>The view that hosts this one; the root panel hosts itself.</summary>
		public THost Host
		{
			get { return (THost)(this.HostControl ?? this); }
		}
	}
}

namespace Telerik.Cms.Engine.WebControls.Admin
{
	/// <summary>A view that reaches one provider's content.</summary>
	public interface IGenericContentHost
	{
		ContentManager Manager { get; }
	}
}

namespace Telerik.Cms.Web.UI.Backend
{
	/// <summary>
	/// The root panel of a module: its title, a selector of the providers that the user may see,
	/// a link to each of its views and the current view.
	/// </summary>
	public abstract class ProviderControlPanel<T> : ViewModeControl<T> where T : Control
	{
		private readonly bool autoGenerateViewCommands;

		protected ProviderControlPanel()
			: this(true)
		{
		}

		protected ProviderControlPanel(bool autoGenerateViewCommands)
		{
			this.autoGenerateViewCommands = autoGenerateViewCommands;
		}

		public virtual string ProviderSelectorPanelTitle
		{
			get { return (string)this.ViewState["ProviderSelectorPanelTitle"]; }
			set { this.ViewState["ProviderSelectorPanelTitle"] = value; }
		}

		/// <summary>The provider from the query string, else the default one.</summary>
		public string ProviderName
		{
			get
			{
				string name = this.Page == null ? null : this.Page.Request.QueryString[ProviderKey];
				return string.IsNullOrEmpty(name) ? this.GetDefaultProviderName() : name;
			}
		}

		protected override string CurrentProviderName
		{
			get { return this.ProviderName; }
		}

		protected abstract string GetDefaultProviderName();

		protected abstract string[] GetProviderNames();

		protected override void CreateViewCommands(IList<ViewInfo> views)
		{
			this.Controls.Add(new LiteralControl("<h1>" + HttpUtility.HtmlEncode(this.Title) + "</h1>"));
			Panel selector = new Panel { ID = "providerSelector", CssClass = "providerSelector" };
			selector.Controls.Add(new LiteralControl("<h2>" + HttpUtility.HtmlEncode(this.ProviderSelectorPanelTitle) + "</h2>"));
			DropDownList providers = new DropDownList { ID = "providersList", AutoPostBack = true };
			foreach (string name in this.GetProviderNames())
				providers.Items.Add(new ListItem(name.Replace('_', ' '), name) { Selected = name == this.ProviderName });
			providers.SelectedIndexChanged += (s, e) => this.Page.Response.Redirect(this.Page.Request.Path + "?" + ProviderKey + "=" + HttpUtility.UrlEncode(providers.SelectedValue));
			selector.Controls.Add(providers);
			this.Controls.Add(selector);
			if (!this.autoGenerateViewCommands)
				return;
			BulletedList commands = new BulletedList { ID = "viewCommands", DisplayMode = BulletedListDisplayMode.HyperLink, CssClass = "viewCommands" };
			foreach (ViewInfo view in views)
				commands.Items.Add(new ListItem(view.Title, this.CreateCommandUrl(new[] { KeyOf(view.ViewType) }, null, null)));
			this.Controls.Add(commands);
		}
	}
}
