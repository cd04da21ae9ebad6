// Stand-in for the host content-management system that loads the module: its generic-content
// admin views (items list, item editor, preview, history, categories, tags, permissions and
// comments). Each view fills the controls of its template that it finds by ID. Not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine.ContentViewFiltering;
using Telerik.Security.Permissions;
using Telerik.Cms.Web.UI;

namespace Telerik.Cms.Engine.WebControls.Admin
{
	/// <summary>Moves values between content items and the form fields named by meta keys.</summary>
	public static class ContentFields
	{
		/// <summary>The value a field holds, typed for the meta field.</summary>
		public static object Read(Control field, MetaValueTypes type)
		{
			var picker = field as Telerik.Web.UI.RadDatePicker;
			if (picker != null)
				return picker.SelectedDate;
			var check = field as CheckBox;
			if (check != null)
				return check.Checked;
			var list = field as ListControl;
			string text = list != null ? list.SelectedValue : field is ITextControl ? ((ITextControl)field).Text : null;
			if (type == MetaValueTypes.DateTime || type == MetaValueTypes.SmartDateTime)
				return string.IsNullOrEmpty(text) ? (object)null : DateTime.Parse(text, CultureInfo.InvariantCulture);
			if (type == MetaValueTypes.Integer)
				return string.IsNullOrEmpty(text) ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
			return text;
		}

		/// <summary>Shows a value in a field.</summary>
		public static void Write(Control field, object value)
		{
			var picker = field as Telerik.Web.UI.RadDatePicker;
			if (picker != null)
				picker.SelectedDate = value as DateTime?;
			else if (field is CheckBox)
				((CheckBox)field).Checked = value is bool && (bool)value;
			else if (field is ListControl)
			{
				ListControl list = (ListControl)field;
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				if (list.Items.FindByValue(text) == null)
					list.Items.Add(text);
				list.SelectedValue = text;
			}
			else if (field is ITextControl)
				((ITextControl)field).Text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The text of a value as lists and previews show it.</summary>
		public static string Format(object value)
		{
			return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A view of one provider's content, reached through its host.</summary>
	public abstract class ContentAdminView<THost> : ViewModeControl<THost> where THost : Control
	{
		public virtual ContentManager Manager
		{
			get { return ((IGenericContentHost)this.Host).Manager; }
		}

		/// <summary>Shows the message that a command passed on, if the template has a message control.</summary>
		protected override void InitializeControls(Control viewContainer)
		{
			MessageControl message = this.Container.GetControl<MessageControl>("message1", false);
			string text = this.Page.Request.QueryString[MessageKey];
			if (message != null && !string.IsNullOrEmpty(text))
			{
				message.Message = text;
				message.Mode = MessageMode.Info;
			}
		}

		/// <summary>Sets a template's optional link.</summary>
		protected void SetLink(string id, string url)
		{
			HyperLink link = this.Container.GetControl<HyperLink>(id, false);
			if (link != null)
				link.NavigateUrl = url;
		}

		/// <summary>The title of an item.</summary>
		protected static string TitleOf(IContent item)
		{
			return Convert.ToString(item.GetMetaData("Title"), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A table of the provider's items, with view and edit links, narrowed by the filter that the
	/// parameter carries; and the create button.
	/// </summary>
	public abstract class ContentItemsList<THost> : ContentAdminView<THost> where THost : Control
	{
		public virtual string ProviderName
		{
			get { return this.Manager.Provider.Name; }
		}

		/// <summary>The URL of an item's preview; "{#ID#}" stands for the item's ID.</summary>
		public virtual string ItemViewUrl
		{
			get { return this.GetPreviewItemCommand(Guid.Empty).Replace(Guid.Empty.ToString(), "{#ID#}"); }
		}

		public virtual string ItemEditUrl
		{
			get { return this.ItemViewUrl; }
		}

		protected ITextControl CreateNewButtonText
		{
			get { return this.Container.GetControl<ITextControl>("createNewButtonText", true); }
		}

		protected abstract string GetNewItemCommand();
		protected abstract string GetPreviewItemCommand(Guid itemId);
		protected abstract string GetFilterListCommand(string filter);
		protected abstract void NavigateNewItemCommand();
		protected abstract bool CheckPermission(int right);

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			HyperLink createNew = this.Container.GetControl<HyperLink>("createNewButton", true);
			createNew.NavigateUrl = this.GetNewItemCommand();
			createNew.Visible = this.CheckPermission(CrudRights.Create);
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("itemsList", true);
			string filter = this.DataItemId == Guid.Empty ? this.Parameter : null;
			IList<IContent> items = this.Manager.GetContent(null, null, this.Manager.GetFilter(filter));
			Table table = new Table { ID = "itemsTable", CssClass = "items" };
			foreach (IContent item in items.OrderBy(TitleOf))
			{
				TableRow row = new TableRow();
				TableCell title = new TableCell();
				title.Controls.Add(new HyperLink { Text = HttpUtility.HtmlEncode(TitleOf(item)), NavigateUrl = this.ItemViewUrl.Replace("{#ID#}", item.ID.ToString()) });
				row.Cells.Add(title);
				row.Cells.Add(new TableCell { Text = item.Status.ToString() });
				TableCell edit = new TableCell();
				if (this.CheckPermission(CrudRights.Modify))
					edit.Controls.Add(new HyperLink { Text = "Edit", NavigateUrl = this.ItemEditUrl.Replace("{#ID#}", item.ID.ToString()) });
				row.Cells.Add(edit);
				table.Rows.Add(row);
			}
			holder.Controls.Add(table);
			if (!string.IsNullOrEmpty(filter))
				holder.Controls.Add(new HyperLink { ID = "clearFilter", Text = "Show all", NavigateUrl = this.GetFilterListCommand(null) });
		}
	}

	/// <summary>
	/// Edits one item (a new one when the parameter names none): fills the template's fields by
	/// meta key ("Title", the provider's meta fields, "content" for the text, "Tags" comma separated;
	/// a category field that is a list offers the provider's categories), and saves them through the
	/// manager when "saveButton" is clicked, then goes to the list.
	/// </summary>
	public abstract class ContentItemEdit<THost> : ContentAdminView<THost> where THost : Control
	{
		protected abstract string GetListCommand();
		protected abstract string GetHistoryCommand(Guid itemId);
		protected abstract string GetPreviewCommand(Guid itemId);
		protected abstract void DemandPermission(int right);
		protected abstract void DemandPermission(int right, IContent currState);
		protected abstract bool CheckPermission(int right, IContent currState);
		public abstract bool CheckPermission(Guid contentOwnerId, int requestRights);

		/// <summary>The item being edited, or null for a new one.</summary>
		protected IContent CurrentItem
		{
			get { return this.DataItemId == Guid.Empty ? null : this.Manager.GetContent(this.DataItemId); }
		}

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			IContent item = this.CurrentItem;
			if (item == null)
				this.DemandPermission(CrudRights.Create);
			else
				this.DemandPermission(CrudRights.Modify, item);
			IButtonControl save = this.Container.GetControl<IButtonControl>("saveButton", true);
			save.Click += (s, e) => this.SaveContent();
			this.SetLink("cancelButton", this.GetListCommand());
			if (item != null)
			{
				this.SetLink("historyLink", this.GetHistoryCommand(item.ID));
				this.SetLink("previewLink", this.GetPreviewCommand(item.ID));
			}
			foreach (IMetaInfo info in this.Manager.MetaKeys.Values.Where(k => k.ValueType == MetaValueTypes.Taxon))
			{
				ListControl categories = this.Container.GetControl<ListControl>(info.Key, false);
				if (categories == null)
					continue;
				foreach (string name in new[] { string.Empty }.Concat(this.Manager.GetCategories().Cast<ICategory>().Select(c => c.CategoryName)))
					if (categories.Items.FindByValue(name) == null)
						categories.Items.Add(name);
			}
			this.SetContentForm(item);
		}

		/// <summary>Shows the item's values in the form (only on the first request).</summary>
		protected virtual IContent SetContentForm(IContent cnt)
		{
			if (cnt != null && !this.Page.IsPostBack)
			{
				foreach (IMetaInfo info in this.Manager.MetaKeys.Values)
				{
					Control field = this.Container.GetControl<Control>(info.Key, false);
					if (field != null)
						ContentFields.Write(field, cnt.GetMetaData(info.Key));
				}
				Control content = this.Container.GetControl<Control>("content", false);
				if (content != null)
					ContentFields.Write(content, cnt.Content);
				Control tags = this.Container.GetControl<Control>("Tags", false);
				if (tags != null)
					ContentFields.Write(tags, string.Join(", ", cnt.Tags));
			}
			return cnt;
		}

		/// <summary>Builds or updates the item from the form, saves it and goes back to the list.</summary>
		protected virtual void SaveContent()
		{
			IContent item = this.CurrentItem ?? this.Manager.CreateContent();
			foreach (IMetaInfo info in this.Manager.MetaKeys.Values)
			{
				Control field = this.Container.GetControl<Control>(info.Key, false);
				if (field != null)
					item.SetMetaData(info.Key, ContentFields.Read(field, info.ValueType));
			}
			ITextControl content = this.Container.GetControl<ITextControl>("content", false);
			if (content != null)
				item.Content = content.Text;
			ITextControl tags = this.Container.GetControl<ITextControl>("Tags", false);
			if (tags != null)
			{
				item.Tags.Clear();
				foreach (string tag in tags.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					item.Tags.Add(tag.Trim());
			}
			CheckBox draft = this.Container.GetControl<CheckBox>("draft", false);
			item.Status = draft != null && draft.Checked ? ContentStatus.Draft : ContentStatus.Published;
			this.Manager.SaveContent(item);
			this.Page.Response.Redirect(this.GetListCommand(), false);
			HttpContext.Current.ApplicationInstance.CompleteRequest();
		}
	}

	/// <summary>Shows one item: its title, meta fields and text, with edit, history and list links.</summary>
	public abstract class ContentItemPreview<THost> : ContentAdminView<THost> where THost : Control
	{
		protected abstract string GetEditCommand(Guid itemId);
		protected abstract string GetHistoryCommand(Guid itemId);
		protected abstract string GetPreviewCommand(Guid itemId);
		protected abstract string GetListCommand();

		/// <summary>The item to show: the parameter's item (or a version of it).</summary>
		protected virtual IContent GetItem()
		{
			return this.Manager.GetContent(this.DataItemId);
		}

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			IContent item = this.GetItem();
			this.SetLink("listLink", this.GetListCommand());
			if (item == null)
				return;
			this.SetLink("editLink", this.GetEditCommand(item.ID));
			this.SetLink("historyLink", this.GetHistoryCommand(item.ID));
			ITextControl title = this.Container.GetControl<ITextControl>("title", false);
			if (title != null)
				title.Text = HttpUtility.HtmlEncode(TitleOf(item));
			PlaceHolder fields = this.Container.GetControl<PlaceHolder>("metaFields", false);
			if (fields != null)
			{
				foreach (IMetaInfo info in this.Manager.MetaKeys.Values)
					fields.Controls.Add(new LiteralControl("<dt>" + HttpUtility.HtmlEncode(info.Caption) + "</dt><dd id=\"" + info.Key + "\">" + HttpUtility.HtmlEncode(ContentFields.Format(item.GetMetaData(info.Key))) + "</dd>"));
				fields.Controls.Add(new LiteralControl("<dt>Tags</dt><dd>" + HttpUtility.HtmlEncode(string.Join(", ", item.Tags)) + "</dd>"));
			}
			ITextControl content = this.Container.GetControl<ITextControl>("content", false);
			if (content != null)
				content.Text = HttpUtility.HtmlEncode(Convert.ToString(item.Content, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>Lists the saved versions of one item, newest first.</summary>
	public abstract class ContentItemHistory<THost> : ContentAdminView<THost> where THost : Control
	{
		protected abstract string GetPreviewCommand(Guid itemId);
		protected abstract string GetEditCommand(Guid itemId);
		protected abstract string GetHistoryCommand(Guid itemId);
		protected abstract string GetListCommand();

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			this.SetLink("listLink", this.GetListCommand());
			this.SetLink("previewLink", this.GetPreviewCommand(this.DataItemId));
			this.SetLink("editLink", this.GetEditCommand(this.DataItemId));
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("versionsList", true);
			Table table = new Table { ID = "versionsTable", CssClass = "versions" };
			foreach (IContent version in this.Manager.Provider.GetVersions(this.DataItemId).Reverse())
			{
				TableRow row = new TableRow();
				row.Cells.Add(new TableCell { Text = "Version " + version.Version });
				row.Cells.Add(new TableCell { Text = ContentFields.Format(version.DateModified) });
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(TitleOf(version)) });
				table.Rows.Add(row);
			}
			holder.Controls.Add(table);
		}
	}

	/// <summary>Adds, renames and deletes the provider's categories, and opens a category's items.</summary>
	public abstract class CategoriesView<THost> : ContentAdminView<THost> where THost : Control
	{
		protected abstract void RedirectOnOpenContent(string filterExpr);

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			ITextControl name = this.Container.GetControl<ITextControl>("categoryName", true);
			this.Container.GetControl<IButtonControl>("addCategory", true).Click += (s, e) =>
			{
				if (name.Text.Trim().Length > 0 && !this.Manager.GetCategories().Cast<ICategory>().Any(c => string.Equals(c.CategoryName, name.Text.Trim(), StringComparison.OrdinalIgnoreCase)))
					this.Manager.Provider.CreateCategory(name.Text.Trim());
				this.Page.Response.Redirect(this.Page.Request.RawUrl, false);
			};
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("categoriesList", true);
			Table table = new Table { ID = "categoriesTable" };
			foreach (ICategory category in this.Manager.GetCategories())
			{
				ICategory current = category;
				TableRow row = new TableRow();
				TextBox rename = new TextBox { ID = "name" + table.Rows.Count, Text = category.CategoryName };
				LinkButton save = new LinkButton { ID = "rename" + table.Rows.Count, Text = "Rename" };
				save.Click += (s, e) =>
				{
					if (rename.Text.Trim().Length > 0)
						this.Manager.Provider.RenameCategory(current.ID, rename.Text.Trim());
					this.Page.Response.Redirect(this.Page.Request.RawUrl, false);
				};
				LinkButton delete = new LinkButton { ID = "delete" + table.Rows.Count, Text = "Delete" };
				delete.Click += (s, e) => { this.Manager.Provider.DeleteCategory(current.ID); this.Page.Response.Redirect(this.Page.Request.RawUrl, false); };
				LinkButton open = new LinkButton { ID = "open" + table.Rows.Count, Text = "Events" };
				open.Click += (s, e) => this.RedirectOnOpenContent(new ContentFilterStatement("Category", current.CategoryName, ContentFilter.Condition.Equal, ContentFilter.JoinType.And).ToString());
				foreach (Control control in new Control[] { rename, save, delete, open })
				{
					TableCell cell = new TableCell();
					cell.Controls.Add(control);
					row.Cells.Add(cell);
				}
				table.Rows.Add(row);
			}
			holder.Controls.Add(table.Rows.Count > 0 ? (Control)table : new LiteralControl("<p class=\"empty\">No categories yet.</p>"));
		}
	}

	/// <summary>The tags in use with their counts; a tag opens its items.</summary>
	public abstract class TagsView<THost> : ContentAdminView<THost> where THost : Control
	{
		protected abstract void RedirectOnOpenContent(string filterExpr);

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("tagsList", true);
			var counts = this.Manager.GetContent(null, null, null).SelectMany(i => i.Tags).GroupBy(t => t).OrderBy(g => g.Key);
			BulletedList list = new BulletedList { ID = "tags", DisplayMode = BulletedListDisplayMode.LinkButton };
			foreach (var tag in counts)
				list.Items.Add(new ListItem(tag.Key + " (" + tag.Count() + ")", tag.Key));
			list.Click += (s, e) => this.RedirectOnOpenContent(new ContentFilterStatement("Tags", list.Items[e.Index].Value, ContentFilter.Condition.Equal, ContentFilter.JoinType.And).ToString());
			holder.Controls.Add(list.Items.Count > 0 ? (Control)list : new LiteralControl("<p class=\"empty\">No tags yet.</p>"));
		}
	}

	/// <summary>Shows the global rights of the provider and which of them the current user holds.</summary>
	public abstract class PermissionsView<THost> : ContentAdminView<THost> where THost : Control
	{
		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("permissionsList", true);
			var permission = this.Manager.GetPermission();
			BulletedList list = new BulletedList { ID = "rights" };
			foreach (var right in new[] { "View", "Create", "Modify", "Delete" })
			{
				int value = CrudRights.Parse(right);
				list.Items.Add(right + ": " + (permission.CheckDemand(value) ? "granted" : "denied"));
			}
			holder.Controls.Add(list);
		}
	}

	/// <summary>
	/// The comments on the provider's items, newest first, each with view and edit links and a link
	/// to its item.
	/// </summary>
	public abstract class CommentsList<THost> : CommentView<THost> where THost : Control
	{
		protected abstract string GetEditCommentCommand(string commentId);
		protected abstract string GetParentItemCommand(string commentParentId);

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			PlaceHolder holder = this.Container.GetControl<PlaceHolder>("commentsList", true);
			Table table = new Table { ID = "commentsTable" };
			foreach (Comment comment in this.Manager.Provider.GetComments())
			{
				IContent item = this.Manager.GetContent(comment.ParentID);
				TableRow row = new TableRow();
				row.Cells.Add(new TableCell { Text = ContentFields.Format(comment.Posted) });
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(comment.Author) });
				row.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(comment.Text) });
				TableCell links = new TableCell();
				links.Controls.Add(new HyperLink { Text = item == null ? "(deleted)" : HttpUtility.HtmlEncode(TitleOf(item)), NavigateUrl = item == null ? null : this.GetParentItemCommand(comment.ParentID.ToString()) });
				links.Controls.Add(new LiteralControl(" | "));
				links.Controls.Add(new HyperLink { Text = "View", NavigateUrl = this.GetCommentCommand(typeof(CommentsPreview<THost>), comment.ID) });
				links.Controls.Add(new LiteralControl(" | "));
				links.Controls.Add(new HyperLink { Text = "Edit", NavigateUrl = this.GetEditCommentCommand(comment.ID.ToString()) });
				row.Cells.Add(links);
				table.Rows.Add(row);
			}
			holder.Controls.Add(table.Rows.Count > 0 ? (Control)table : new LiteralControl("<p class=\"empty\">No comments yet.</p>"));
		}
	}

	/// <summary>A view of the comments; its parameter names a comment.</summary>
	public abstract class CommentView<THost> : ContentAdminView<THost> where THost : Control
	{
		protected Comment CurrentComment
		{
			get { return this.Manager.Provider.GetComments().FirstOrDefault(c => c.ID == this.DataItemId); }
		}

		/// <summary>The command of the host's view of the given kind (e.g. the list or the preview) for a comment.</summary>
		protected string GetCommentCommand(Type viewKind, Guid commentId)
		{
			ViewInfo view = ((ViewModeControlBase)this.HostControl).Views.FirstOrDefault(v => viewKind.IsAssignableFrom(v.ViewType));
			return view == null ? null : this.CreateHostViewCommand(view.ViewType, commentId == Guid.Empty ? null : commentId.ToString());
		}
	}

	/// <summary>Edits one comment; saving goes back to the list with a message.</summary>
	public abstract class CommentsEdit<THost> : CommentView<THost> where THost : Control
	{
		protected abstract string GetParentItemCommand(string commentParentId);
		protected abstract string GetCancelCommand();
		protected abstract void RedirectOnSave(string message);

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			Comment comment = this.CurrentComment;
			if (comment == null)
				return;
			ITextControl author = this.Container.GetControl<ITextControl>("author", true);
			ITextControl text = this.Container.GetControl<ITextControl>("commentText", true);
			if (!this.Page.IsPostBack)
			{
				author.Text = comment.Author;
				text.Text = comment.Text;
			}
			this.SetLink("cancelLink", this.GetCancelCommand());
			this.SetLink("parentLink", this.GetParentItemCommand(comment.ParentID.ToString()));
			this.Container.GetControl<IButtonControl>("saveButton", true).Click += (s, e) =>
			{
				comment.Author = author.Text;
				comment.Text = text.Text;
				this.Manager.Provider.SaveComment(comment);
				this.RedirectOnSave("The comment was saved.");
			};
		}
	}

	/// <summary>Shows one comment, with links to the list and to its edit form.</summary>
	public abstract class CommentsPreview<THost> : CommentView<THost> where THost : Control
	{
		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			Comment comment = this.CurrentComment;
			ITextControl text = this.Container.GetControl<ITextControl>("commentText", true);
			this.SetLink("listLink", this.GetCommentCommand(typeof(CommentsList<THost>), Guid.Empty));
			if (comment == null)
				return;
			text.Text = HttpUtility.HtmlEncode(comment.Text);
			ITextControl author = this.Container.GetControl<ITextControl>("author", false);
			if (author != null)
				author.Text = HttpUtility.HtmlEncode(comment.Author + ", " + ContentFields.Format(comment.Posted));
			this.SetLink("editLink", this.GetCommentCommand(typeof(CommentsEdit<THost>), comment.ID));
		}
	}
}
