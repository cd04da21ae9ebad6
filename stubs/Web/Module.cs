// Stand-in for the host content-management system that loads the module: what a module gives
// the host (its toolbox items, control panel and security roots). Not the host's code.
using System;
using System.Collections.Generic;
using System.Web.UI;
using Telerik.Init;
using Telerik.Security.Permissions;
using Telerik.Web;

namespace Telerik.Init
{
	/// <summary>A command that a module puts in the host's toolbox bar.</summary>
	public interface IControlPanelCommand
	{
		string Name { get; }
	}
}

namespace Telerik.Web
{
	/// <summary>A control that the host offers to put on pages.</summary>
	public interface IToolboxItem
	{
		Type ControlType { get; }
		string DisplayName { get; }
		string Description { get; }
	}

	/// <summary>A control that the host offers to put on pages.</summary>
	public class ToolboxItem : IToolboxItem
	{
		public ToolboxItem(Type controlType)
		{
			this.ControlType = controlType;
		}

		public Type ControlType { get; private set; }
		public string DisplayName { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// Marks a template path property with the embedded template that serves when no path is set.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class EmbeddedTemplateAttribute : Attribute
	{
		private readonly string description;

		public EmbeddedTemplateAttribute(string resourceName, string description, string defaultExtPath, bool isFrontEnd, string lastModified)
		{
			this.ResourceName = resourceName;
			this.description = description;
			this.DefaultExternalPath = defaultExtPath;
			this.IsFrontEnd = isFrontEnd;
			this.LastModified = lastModified;
		}

		public string ResourceName { get; private set; }
		public virtual string Description { get { return this.description; } }
		public string DefaultExternalPath { get; private set; }
		public bool IsFrontEnd { get; private set; }
		public string LastModified { get; private set; }
	}
}

namespace Telerik.Security
{
	/// <summary>A module of the host whose content is secured.</summary>
	public abstract class SecuredModule
	{
		public abstract string Name { get; }
		public abstract string Title { get; }
		public abstract string Description { get; }
		public abstract IList<IToolboxItem> Controls { get; }
		public abstract Control CreateControlPanel(TemplateControl parent);
		public abstract IControlPanelCommand[] CreateToolBoxControls(TemplateControl parent);
		public abstract ISecured SecurityRoot { get; }
		public abstract IDictionary<string, ISecured> SecurityRoots { get; }
	}
}
