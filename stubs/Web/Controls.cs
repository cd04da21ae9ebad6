// Stand-in for the host content-management system that loads the module: its base controls,
// template containers, template loading and message control. Not the host's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Cms.Web.UI
{
	/// <summary>How a container searches its template for a control.</summary>
	public enum TraverseMethod
	{
		BreadthFirst,
		DepthFirst
	}

	/// <summary>A template's container that finds the template's controls by ID.</summary>
	public class GenericContainer : Control, INamingContainer
	{
		/// <summary>The control with this ID, searched through nested naming containers.</summary>
		public T GetControl<T>(string id, bool required)
		{
			return this.GetControl<T>(id, required, TraverseMethod.BreadthFirst);
		}

		public T GetControl<T>(string id, bool required, TraverseMethod method)
		{
			return (T)(object)this.FindControl(typeof(T), id, required);
		}

		/// <summary>The control with this ID and type; throws when a required one is missing.</summary>
		public Control FindControl(Type type, string id, bool required)
		{
			Control control = Find(this, id);
			if (control != null && !type.IsInstanceOfType(control))
				control = null;
			if (control == null && required)
				throw new TemplateException(string.Format("The template must contain a {0} with ID \"{1}\".", type.Name, id));
			return control;
		}

		public T FindRequiredControl<T>(string id)
		{
			return (T)(object)this.FindControl(typeof(T), id, true);
		}

		public T FindOptionalControl<T>(string id)
		{
			return (T)(object)this.FindControl(typeof(T), id, false);
		}

		private static Control Find(Control parent, string id)
		{
			// Mono builds the user control of a template from Page.LoadTemplate only when it joins
			// the page (.NET builds it at once): one searched before that is built here.
			UserControl userControl = parent as UserControl;
			if (userControl != null && userControl.Page == null && HttpContext.Current != null && HttpContext.Current.Handler is Page)
				userControl.InitializeAsUserControl((Page)HttpContext.Current.Handler);
			foreach (Control child in parent.Controls)
			{
				if (child.ID == id)
					return child;
			}
			foreach (Control child in parent.Controls)
			{
				Control found = Find(child, id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	/// <summary>A template's container that knows the control it belongs to.</summary>
	public class GenericContainer<TOwner> : GenericContainer
	{
		public GenericContainer(TOwner owner)
		{
			this.Owner = owner;
		}

		public TOwner Owner { get; private set; }
	}

	/// <summary>A template lacks a control that its control needs.</summary>
	public class TemplateException : Exception
	{
		public TemplateException(string message)
			: base(message)
		{
		}
	}

	/// <summary>Loads the templates of controls.</summary>
	public static class ControlUtils
	{
		/// <summary>Where embedded templates are written out so that the page compiler can read them.</summary>
		public const string EmbeddedTemplatesPath = "~/App_Templates/";

		/// <summary>
		/// The template at <paramref name="templatePath"/> when that file exists, else the
		/// embedded template <paramref name="resourceName"/> of the assembly of
		/// <paramref name="assemblyInfo"/>.
		/// </summary>
		public static ITemplate GetTemplate(string templatePath, string resourceName, Type assemblyInfo, Type localizationAssemblyInfo, Type controlType, string key)
		{
			if (FileExists(templatePath))
				return CurrentPage.LoadTemplate(templatePath);
			Type type = assemblyInfo ?? controlType;
			string virtualPath = EmbeddedTemplatesPath + resourceName;
			string physicalPath = HostingEnvironment.MapPath(virtualPath);
			lock (typeof(ControlUtils))
			{
				if (!File.Exists(physicalPath))
				{
					using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
					{
						if (stream == null)
							throw new TemplateException("The embedded template " + resourceName + " does not exist.");
						Directory.CreateDirectory(Path.GetDirectoryName(physicalPath));
						using (FileStream file = File.Create(physicalPath))
							stream.CopyTo(file);
					}
				}
			}
			return CurrentPage.LoadTemplate(virtualPath);
		}

		/// <summary>The template at <paramref name="templatePath"/> when that file exists, else the default.</summary>
		public static ITemplate GetTemplate<TDefault>(string templatePath) where TDefault : ITemplate, new()
		{
			return FileExists(templatePath) ? CurrentPage.LoadTemplate(templatePath) : new TDefault();
		}

		private static bool FileExists(string virtualPath)
		{
			return !string.IsNullOrEmpty(virtualPath) && File.Exists(HostingEnvironment.MapPath(virtualPath));
		}

		private static Page CurrentPage
		{
			get
			{
				Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
				if (page == null)
					throw new InvalidOperationException("Templates are loaded within a page.");
				return page;
			}
		}
	}

	/// <summary>A control whose layout comes from a template.</summary>
	public abstract class SimpleControl : CompositeControl
	{
		private ITemplate layoutTemplate;
		private GenericContainer container;
		private Type assemblyInfo;

		public virtual string LayoutTemplatePath
		{
			get { return (string)this.ViewState["LayoutTemplatePath"]; }
			set { this.ViewState["LayoutTemplatePath"] = value; }
		}

		/// <summary>The embedded template used when no path is set.</summary>
		public virtual string LayoutTemplateName
		{
			get { return null; }
		}

		public virtual ITemplate LayoutTemplate
		{
			get
			{
				if (this.layoutTemplate == null)
					this.layoutTemplate = ControlUtils.GetTemplate(this.LayoutTemplatePath, this.LayoutTemplateName, this.AssemblyInfo, this.AssemblyInfo, this.GetType(), this.AdditionalTemplateKey);
				return this.layoutTemplate;
			}
			set { this.layoutTemplate = value; }
		}

		/// <summary>A key that tells apart templates of the same control.</summary>
		protected virtual string AdditionalTemplateKey
		{
			get { return string.Empty; }
		}

		/// <summary>A type of the assembly that holds the embedded templates.</summary>
		public Type AssemblyInfo
		{
			get { return this.assemblyInfo ?? this.GetType(); }
			set { this.assemblyInfo = value; }
		}

		/// <summary>The container with the layout template instantiated in it.</summary>
		protected GenericContainer Container
		{
			get
			{
				if (this.container == null)
				{
					this.container = new GenericContainer();
					this.LayoutTemplate.InstantiateIn(this.container);
				}
				return this.container;
			}
		}

		protected virtual void InitializeControls(Control controlContainer)
		{
		}

		protected override void CreateChildControls()
		{
			this.InitializeControls(this.Container);
			this.Controls.Add(this.Container);
		}
	}

	/// <summary>The kinds of messages.</summary>
	public enum MessageMode
	{
		None,
		Info,
		Information,
		Success,
		Error,
		Failure
	}

	/// <summary>Shows one message to the user.</summary>
	public class MessageControl : WebControl
	{
		public string Message
		{
			get { return (string)this.ViewState["Message"] ?? string.Empty; }
			set { this.ViewState["Message"] = value; }
		}

		public MessageMode Mode
		{
			get { return (MessageMode)(this.ViewState["Mode"] ?? MessageMode.None); }
			set { this.ViewState["Mode"] = value; }
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (this.Message.Length == 0)
				return;
			this.CssClass = "message " + this.Mode.ToString().ToLowerInvariant();
			this.RenderBeginTag(writer);
			writer.WriteEncodedText(this.Message);
			this.RenderEndTag(writer);
		}
	}

	/// <summary>Links a style sheet that is embedded in an assembly or is a site file.</summary>
	public class CssFileLink : Control
	{
		public string FileName { get; set; }
		public bool EmbeddedFile { get; set; }
		public Type AssemblyInfo { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			if (string.IsNullOrEmpty(this.FileName))
				return;
			string url = this.EmbeddedFile && this.AssemblyInfo != null
				? this.Page.ClientScript.GetWebResourceUrl(this.AssemblyInfo, this.FileName)
				: this.ResolveUrl(this.FileName);
			writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\" />");
		}
	}
}
