// Stand-in for the host content-management system that loads the module: its old admin panel for
// generic content (a list of a provider's items and a form that edits one) and the side panels of
// commands shown beside it. Not the host's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine.Security;
using Telerik.Cms.Web.UI;
using Telerik.Security.Permissions;
using Telerik.Web;
using Telerik.Web.UI;

namespace Telerik.Web
{
	/// <summary>A panel of commands shown beside an admin panel.</summary>
	public interface ICommandPanel
	{
		/// <summary>Rebuilds the panel's controls.</summary>
		void Refresh();
	}

	/// <summary>Base of the command panels: knows the admin panel it commands.</summary>
	public abstract class CommandPanelBase : CompositeControl, ICommandPanel
	{
		private readonly Control controlPanel;

		protected CommandPanelBase(Control controlPanel)
		{
			this.controlPanel = controlPanel;
		}

		/// <summary>The admin panel that this panel commands.</summary>
		public Control ControlPanel
		{
			get { return this.controlPanel; }
		}

		/// <summary>Rebuilds the panel's controls before it is next shown.</summary>
		public virtual void Refresh()
		{
			this.ChildControlsCreated = false;
		}

		/// <summary>Builds the panel's controls now if they are not built yet.</summary>
		internal void Build()
		{
			this.EnsureChildControls();
		}
	}
}

namespace Telerik.Cms.Engine.WebControls.Admin
{
	/// <summary>
	/// The old admin panel of a content provider: in the list modes a list of the provider's items
	/// (ListCnt), in the edit modes a form with a field per meta key (EditCnt). Its command panels
	/// are shown before it, and built before its view since they choose the provider.
	/// </summary>
	[ToolboxItem(false)]
	public class ControlPanel : WebControl, INamingContainer
	{
		/// <summary>What the panel shows.</summary>
		public enum Modes
		{
			ItemsList,
			ItemEdit,
			ItemPreview,
			ItemNew,
			ItemsView,
			PermissionsView,
			CategoriesView,
			TagsView,
			CommentsView,
			Explore,
			AddSubItem,
			EditSubItem
		}

		/// <summary>The command panels shown before the panel; set by derived panels.</summary>
		protected ICommandPanel[] commandPnls;
		/// <summary>The cached title; see <see cref="Title"/>.</summary>
		protected string titleImpl;
		/// <summary>The item shown in the edit and preview modes.</summary>
		protected Guid itemId;

		private readonly PlaceHolder commandArea = new PlaceHolder();
		private string providerName;
		private ListContainer listCnt;
		private EditContainer editCnt;

		public ControlPanel()
			: base(HtmlTextWriterTag.Div)
		{
			this.commandArea.ID = "cmd";
		}

		/// <summary>The title of the panel: the provider's name unless set otherwise.</summary>
		public virtual string Title
		{
			get { return string.IsNullOrEmpty(this.titleImpl) ? this.Manager.Provider.Name.Replace('_', ' ') : this.titleImpl; }
		}

		/// <summary>The content provider; null for the default one.</summary>
		public string ProviderName
		{
			get { return this.providerName; }
			set
			{
				if (this.providerName != value)
				{
					this.providerName = value;
					this.ChildControlsCreated = false;
				}
			}
		}

		/// <summary>What the panel shows; call <see cref="Refresh"/> after changing it.</summary>
		public Modes Mode { get; set; }

		/// <summary>The filter of the list, as the content manager reads it.</summary>
		public string FilterExpression { get; set; }

		/// <summary>The tag whose items the list shows; empty for all.</summary>
		public string TagFilter { get; set; }

		/// <summary>The category (meta "Category") whose items the list shows; empty for all.</summary>
		public string CategoryFilter { get; set; }

		/// <summary>The command panels shown before the panel.</summary>
		public ICommandPanel[] CommandPanels
		{
			get { return this.commandPnls ?? new ICommandPanel[0]; }
		}

		/// <summary>Extra controls of the list, instantiated in <see cref="ListCnt"/>.</summary>
		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(ListContainer))]
		public virtual ITemplate ListTemplate { get; set; }

		/// <summary>Fields of the form, instantiated in <see cref="EditContainer.MetaFields"/>; a meta key without a control gets a generated one.</summary>
		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(MetaFieldsContainer))]
		public virtual ITemplate EditTemplate { get; set; }

		/// <summary>The list of items in the list modes, else null.</summary>
		public ListContainer ListCnt
		{
			get { this.EnsureChildControls(); return this.listCnt; }
		}

		/// <summary>The form in the edit modes, else null.</summary>
		public EditContainer EditCnt
		{
			get { this.EnsureChildControls(); return this.editCnt; }
		}

		/// <summary>Rebuilds the panel's controls before it is next shown.</summary>
		public void Refresh()
		{
			this.ChildControlsCreated = false;
		}

		protected override ControlCollection CreateControlCollection()
		{
			return new PanelControlCollection(this);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			this.Page.RegisterRequiresControlState(this);
			this.Page.PreRenderComplete += this.Page_PreRenderComplete;
			this.EnsureCommandArea();
		}

		/// <summary>
		/// Mono keeps control state by order of registration and keeps the controls of a view
		/// dropped during the request registered: the next request, which builds only the new
		/// view, would hand their state to the new view's controls. Once the views are settled,
		/// the controls that left the page are taken off the page's list.
		/// </summary>
		private void Page_PreRenderComplete(object sender, EventArgs e)
		{
			FieldInfo field = typeof(Page).GetField("requireStateControls", BindingFlags.Instance | BindingFlags.NonPublic);
			List<Control> registered = field == null ? null : field.GetValue(this.Page) as List<Control>;
			if (registered != null)
				registered.RemoveAll(control => !IsInPage(control));
		}

		private static bool IsInPage(Control control)
		{
			for (; control != null; control = control.Parent)
			{
				if (control is Page)
					return true;
			}
			return false;
		}

		/// <summary>Builds the command panels before the view: they choose the provider that the view shows.</summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (ICommandPanel panel in this.CommandPanels)
			{
				CommandPanelBase commandPanel = panel as CommandPanelBase;
				if (commandPanel != null)
					commandPanel.Build();
			}
		}

		protected override void LoadControlState(object savedState)
		{
			object[] state = savedState as object[];
			if (state == null)
				return;
			this.Mode = (Modes)state[0];
			this.providerName = (string)state[1];
			this.itemId = (Guid)state[2];
			this.FilterExpression = (string)state[3];
			this.TagFilter = (string)state[4];
			this.CategoryFilter = (string)state[5];
		}

		protected override object SaveControlState()
		{
			return new object[] { this.Mode, this.providerName, this.itemId, this.FilterExpression, this.TagFilter, this.CategoryFilter };
		}

		/// <summary>Builds the view of the current mode; the command panels stay.</summary>
		protected override void CreateChildControls()
		{
			this.Controls.Clear();
			this.EnsureCommandArea();
			this.listCnt = null;
			this.editCnt = null;
			this.titleImpl = null;
			// The list is explored: ItemsList (the first mode, and the one command panels ask
			// for) opens it as Explore, whose items are created and edited as sub items.
			if (this.Mode == Modes.ItemsList)
				this.Mode = Modes.Explore;
			if (this.Mode == Modes.ItemNew || this.Mode == Modes.AddSubItem || this.EditsExisting)
				this.CreateEditView();
			else if (this.Mode == Modes.ItemPreview)
				this.CreatePreview();
			else if (this.Mode >= Modes.PermissionsView && this.Mode <= Modes.CommentsView)
				this.Controls.Add(CreateList(this.GetOverview()));
			else
				this.CreateListView();
		}

		/// <summary>Renders the command panels, the title and then the current view.</summary>
		protected override void Render(HtmlTextWriter writer)
		{
			this.EnsureChildControls();
			this.RenderBeginTag(writer);
			this.commandArea.RenderControl(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.H2);
			writer.WriteEncodedText(this.Title);
			writer.RenderEndTag();
			foreach (Control control in this.Controls)
			{
				if (control != this.commandArea)
					control.RenderControl(writer);
			}
			this.RenderEndTag(writer);
		}

		/// <summary>
		/// Handles the commands of the panel's buttons: Edit, Preview, CreateNew, Save (or
		/// SaveContent), Cancel and ShowAll (clears the list's filters). Items of the explored
		/// list are edited and created as sub items, and their form returns to Explore.
		/// </summary>
		protected virtual void button_Command(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "Edit":
					this.itemId = new Guid((string)e.CommandArgument);
					this.Mode = Modes.EditSubItem;
					break;
				case "Preview":
					this.itemId = new Guid((string)e.CommandArgument);
					this.Mode = Modes.ItemPreview;
					break;
				case "CreateNew":
					this.itemId = Guid.Empty;
					if (this.Mode == Modes.Explore)
						this.Mode = Modes.AddSubItem;
					else if (this.Mode != Modes.AddSubItem)
						this.Mode = Modes.ItemNew;
					break;
				case "Save":
				case "SaveContent":
					if (!this.SaveItem())
						return;
					this.Mode = this.ListMode;
					break;
				case "Cancel":
					this.Mode = this.ListMode;
					break;
				case "ShowAll":
					this.FilterExpression = null;
					this.TagFilter = null;
					this.CategoryFilter = null;
					break;
				default:
					return;
			}
			this.Refresh();
		}

		/// <summary>The provider's permissions.</summary>
		protected virtual GlobalPermissions GetPermissions()
		{
			return this.Manager.Permissions;
		}

		/// <summary>The permission to view the provider's content.</summary>
		protected virtual GlobalPermission GetPermission()
		{
			return this.Manager.GetPermission();
		}

		protected virtual GlobalPermission GetPermission(int requestRights)
		{
			return this.Manager.GetPermission(requestRights);
		}

		protected virtual GlobalPermission GetPermission(Guid contentOwnerId)
		{
			return this.Manager.GetPermission(contentOwnerId);
		}

		protected virtual GlobalPermission GetPermission(Guid contentOwnerId, int requestRights)
		{
			return this.Manager.GetPermission(contentOwnerId, requestRights);
		}

		protected virtual GlobalPermission GetPermission(IContent contentOwner)
		{
			return this.Manager.GetPermission(contentOwner);
		}

		protected virtual GlobalPermission GetPermission(IContent contentOwner, int requestRights)
		{
			return this.Manager.GetPermission(contentOwner, requestRights);
		}

		private ContentManager Manager
		{
			get { return new ContentManager(this.ProviderName); }
		}

		/// <summary>The list that the form or preview of the current mode returns to.</summary>
		private Modes ListMode
		{
			get { return this.Mode == Modes.AddSubItem || this.Mode == Modes.EditSubItem ? Modes.Explore : Modes.ItemsList; }
		}

		/// <summary>Whether the form edits a stored item rather than a new one.</summary>
		private bool EditsExisting
		{
			get { return this.Mode == Modes.ItemEdit || this.Mode == Modes.EditSubItem; }
		}

		private void EnsureCommandArea()
		{
			foreach (ICommandPanel panel in this.CommandPanels)
			{
				Control control = (Control)panel;
				if (control.Parent != this.commandArea)
				{
					if (control.ID == null)
						control.ID = "cmd" + this.commandArea.Controls.Count;
					this.commandArea.Controls.Add(control);
				}
			}
			if (this.commandArea.Parent == null)
				this.Controls.AddAt(0, this.commandArea);
		}

		private void CreateListView()
		{
			this.listCnt = new ListContainer(this);
			this.listCnt.ID = "ListCnt";
			if (this.ListTemplate != null)
				this.ListTemplate.InstantiateIn(this.listCnt);
			ContentManager manager = this.Manager;
			IMetaSearchInfo[] filter = null;
			try
			{
				filter = manager.GetFilter(this.FilterExpression);
			}
			catch (FormatException)
			{
				this.listCnt.Controls.Add(new MessageControl { Message = "The filter \"" + this.FilterExpression + "\" is not valid; all items are shown.", Mode = MessageMode.Error });
			}
			string filters = string.Join("; ", new[] { this.FilterExpression, this.TagFilter, this.CategoryFilter }.Where(f => !string.IsNullOrEmpty(f)));
			if (filters.Length > 0)
			{
				this.listCnt.Controls.Add(new LiteralControl("<p>Filtered by " + System.Web.HttpUtility.HtmlEncode(filters) + " "));
				this.listCnt.Controls.Add(this.CreateButton("showAll", "Show all", "ShowAll", null));
				this.listCnt.Controls.Add(new LiteralControl("</p>"));
			}
			if (this.GetPermission().CheckDemand(CrudRights.Create))
				this.listCnt.Controls.Add(this.CreateButton("createNew", "Create new", "CreateNew", null));
			IEnumerable<IContent> items = manager.GetContent(string.IsNullOrEmpty(this.TagFilter) ? null : this.TagFilter, null, filter)
				.Where(c => string.IsNullOrEmpty(this.CategoryFilter) || this.CategoryFilter == Convert.ToString(c.GetMetaData("Category"), CultureInfo.InvariantCulture))
				.OrderByDescending(c => c.DateModified);
			HtmlGenericControl list = new HtmlGenericControl("ul");
			int index = 0;
			foreach (IContent item in items)
			{
				HtmlGenericControl li = new HtmlGenericControl("li");
				string title = Convert.ToString(item.GetMetaData("Title"), CultureInfo.InvariantCulture);
				li.Controls.Add(this.CreateButton("edit" + index, title.Length == 0 ? "(untitled)" : title, "Edit", item.ID.ToString()));
				li.Controls.Add(new LiteralControl(" "));
				li.Controls.Add(this.CreateButton("preview" + index++, "preview", "Preview", item.ID.ToString()));
				list.Controls.Add(li);
			}
			this.listCnt.Controls.Add(list);
			this.Controls.Add(this.listCnt);
		}

		private void CreateEditView()
		{
			ContentManager manager = this.Manager;
			IContent item = this.EditsExisting ? manager.GetContent(this.itemId) : null;
			this.editCnt = new EditContainer(this);
			this.editCnt.ID = "EditCnt";
			this.editCnt.Controls.Add(this.editCnt.MessageCtrl1);
			if (this.EditTemplate != null)
				this.EditTemplate.InstantiateIn(this.editCnt.MetaFields);
			foreach (IMetaInfo info in manager.MetaKeys.Values)
			{
				Control field = this.editCnt.MetaFields.GetControl(info.Key, false);
				if (field == null)
				{
					field = info.ValueType == MetaValueTypes.DateTime || info.ValueType == MetaValueTypes.SmartDateTime ? (Control)new RadDateTimePicker() : new TextBox();
					field.ID = info.Key;
					HtmlGenericControl row = new HtmlGenericControl("p");
					row.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(info.Caption + (info.Mandatory ? " *" : string.Empty)) + " "));
					row.Controls.Add(field);
					this.editCnt.MetaFields.Controls.Add(row);
				}
				if (item != null)
					WriteField(field, item.GetMetaData(info.Key));
			}
			this.editCnt.Controls.Add(this.editCnt.MetaFields);
			if (item != null)
				this.editCnt.Editor.Content = Convert.ToString(item.Content, CultureInfo.InvariantCulture);
			this.editCnt.Controls.Add(this.editCnt.Editor);
			this.editCnt.Controls.Add(this.CreateButton("save", "Save", "SaveContent", null));
			this.editCnt.Controls.Add(new LiteralControl(" "));
			this.editCnt.Controls.Add(this.CreateButton("cancel", "Cancel", "Cancel", null));
			this.Controls.Add(this.editCnt);
		}

		private void CreatePreview()
		{
			IContent item = this.Manager.GetContent(this.itemId);
			HtmlGenericControl div = new HtmlGenericControl("div");
			div.ID = "DetailsCnt";
			if (item != null)
			{
				div.Controls.Add(CreateList(item.MetaDataKeys.Select(k => k + ": " + Convert.ToString(item.GetMetaData(k), CultureInfo.InvariantCulture))));
				div.Controls.Add(new LiteralControl("<div>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(item.Content, CultureInfo.InvariantCulture)) + "</div>"));
				div.Controls.Add(this.CreateButton("edit", "Edit", "Edit", item.ID.ToString()));
				div.Controls.Add(new LiteralControl(" "));
			}
			div.Controls.Add(this.CreateButton("back", "Back", "Cancel", null));
			this.Controls.Add(div);
		}

		/// <summary>The lines that the permissions, categories, tags and comments modes show.</summary>
		private IEnumerable<string> GetOverview()
		{
			ContentManager manager = this.Manager;
			switch (this.Mode)
			{
				case Modes.PermissionsView:
					GlobalPermission permission = this.GetPermission();
					return new[] { "View", "Create", "Modify", "Delete" }.Select(r => r + ": " + (permission.CheckDemand(CrudRights.Parse(r)) ? "allowed" : "denied"));
				case Modes.CategoriesView:
					return manager.GetCategories().Cast<ICategory>().Select(c => c.CategoryName);
				case Modes.TagsView:
					return manager.GetContent(null, null, null).SelectMany(c => c.Tags).GroupBy(t => t).Select(g => g.Key + " (" + g.Count() + ")");
				default:
					return manager.Provider.GetComments().Select(c => c.Author + ": " + c.Text);
			}
		}

		/// <summary>Saves the form's item; false, with a message in the form, when it cannot.</summary>
		private bool SaveItem()
		{
			EditContainer form = this.EditCnt;
			if (form == null)
				return false;
			ContentManager manager = this.Manager;
			Dictionary<string, object> values = new Dictionary<string, object>();
			foreach (IMetaInfo info in manager.MetaKeys.Values)
			{
				object value = ReadField(form.MetaFields.GetControl(info.Key, false), info);
				if (info.Mandatory && (value == null || value as string == string.Empty))
				{
					form.MessageCtrl1.Message = "\"" + info.Caption + "\" is required.";
					form.MessageCtrl1.Mode = MessageMode.Error;
					return false;
				}
				values[info.Key] = value;
			}
			IContent item = (this.EditsExisting ? manager.GetContent(this.itemId) : null) ?? manager.CreateContent();
			foreach (KeyValuePair<string, object> pair in values)
				item.SetMetaData(pair.Key, pair.Value);
			item.Content = form.Editor.Content;
			item.Status = ContentStatus.Published;
			manager.SaveContent(item);
			this.itemId = item.ID;
			return true;
		}

		private static object ReadField(Control field, IMetaInfo info)
		{
			if (field is RadDatePicker)
				return ((RadDatePicker)field).SelectedDate;
			if (field is ICheckBoxControl)
				return ((ICheckBoxControl)field).Checked;
			ITextControl text = field as ITextControl;
			if (text == null)
				return null;
			string s = (text.Text ?? string.Empty).Trim();
			int number;
			bool flag;
			if (info.ValueType == MetaValueTypes.Integer)
				return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : null;
			if (info.ValueType == MetaValueTypes.Boolean)
				return bool.TryParse(s, out flag) ? (object)flag : null;
			return text.Text ?? string.Empty;
		}

		private static void WriteField(Control field, object value)
		{
			if (field is RadDatePicker)
				((RadDatePicker)field).SelectedDate = value as DateTime?;
			else if (field is ICheckBoxControl)
				((ICheckBoxControl)field).Checked = value is bool && (bool)value;
			else if (field is ITextControl)
				((ITextControl)field).Text = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private LinkButton CreateButton(string id, string text, string commandName, string argument)
		{
			LinkButton button = new LinkButton();
			button.ID = id;
			button.Text = System.Web.HttpUtility.HtmlEncode(text);
			button.CommandName = commandName;
			button.CommandArgument = argument;
			button.Command += this.button_Command;
			return button;
		}

		private static Control CreateList(IEnumerable<string> lines)
		{
			HtmlGenericControl list = new HtmlGenericControl("ul");
			foreach (string line in lines)
				list.Controls.Add(new LiteralControl("<li>" + System.Web.HttpUtility.HtmlEncode(line) + "</li>"));
			return list;
		}

		/// <summary>
		/// The panel's children; clearing them keeps the command panels and, as clearing a naming
		/// container's children does, numbers the next view's controls from ctl00 again, so that
		/// a view built after another in one request has the IDs it gets on the next request.
		/// </summary>
		private sealed class PanelControlCollection : ControlCollection
		{
			private static readonly MethodInfo ResetChildNames =
				typeof(Control).GetMethod("ResetChildNames", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				?? typeof(Control).GetMethod("ClearNamingContainer", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

			public PanelControlCollection(ControlPanel owner)
				: base(owner)
			{
			}

			public override void Clear()
			{
				Control area = ((ControlPanel)this.Owner).commandArea;
				for (int i = this.Count - 1; i >= 0; i--)
				{
					if (this[i] != area)
						this.RemoveAt(i);
				}
				if (ResetChildNames != null)
					ResetChildNames.Invoke(this.Owner, null);
			}
		}

		/// <summary>The list of the panel's items.</summary>
		public class ListContainer : GenericContainer<ControlPanel>
		{
			public ListContainer(ControlPanel owner)
				: base(owner)
			{
			}
		}

		/// <summary>The fields of the meta keys, by key.</summary>
		public class MetaFieldsContainer : GenericContainer
		{
			/// <summary>The field of the meta key; throws when a required one is missing.</summary>
			public Control GetControl(string key, bool required)
			{
				return this.FindControl(typeof(Control), key, required);
			}
		}

		/// <summary>The text of a content item.</summary>
		public class ContentEditor : TextBox
		{
			public string Content
			{
				get { return this.Text; }
				set { this.Text = value; }
			}

			/// <summary>Renders without the panel's indent, which the browser would keep in the text.</summary>
			protected override void Render(HtmlTextWriter writer)
			{
				int indent = writer.Indent;
				writer.Indent = 0;
				base.Render(writer);
				writer.Indent = indent;
			}
		}

		/// <summary>The form that edits one item.</summary>
		public class EditContainer : GenericContainer<ControlPanel>
		{
			private readonly MetaFieldsContainer metaFields = new MetaFieldsContainer { ID = "MetaFields" };
			private readonly ContentEditor editor = new ContentEditor { ID = "editor", TextMode = TextBoxMode.MultiLine, Rows = 10, Columns = 60 };
			private readonly MessageControl messageCtrl1 = new MessageControl { ID = "message1" };

			public EditContainer(ControlPanel owner)
				: base(owner)
			{
			}

			public MetaFieldsContainer MetaFields
			{
				get { return this.metaFields; }
			}

			public ContentEditor Editor
			{
				get { return this.editor; }
			}

			public MessageControl MessageCtrl1
			{
				get { return this.messageCtrl1; }
			}

			/// <summary>The form's control with this ID; throws when a mandatory one is missing.</summary>
			public Control GetField(string key, bool mandatory)
			{
				return this.FindControl(typeof(Control), key, mandatory);
			}
		}
	}
}
