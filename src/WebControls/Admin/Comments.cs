/*
 * Three admin views for event comments, an edit form, a list and a preview, all hosted by
 * CommentsView over EventsControlPanel. Each names an embedded .ascx layout and exposes a settable
 * template path. The edit and list views build commands that lead back to the owning event's
 * preview inside the events items view. After a save the edit view returns to the list, and on
 * cancel it returns to the comments view.
 */
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Backend;
using Telerik.Security.Permissions;
using Telerik.Web.UI;

namespace Telerik.Events.WebControls.Admin
{
	//Edit form
	public class EventsCommentsEdit : CommentsEdit<CommentsView<EventsControlPanel>>
	{
		#region Properties

		protected override string LayoutTemplateName
		{
			get { return CommentsEditTemplateName; }
		}

		public const string CommentsEditTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.CommentsEdit.ascx";

		/// <summary>
		/// This is a plain backing store for LayoutTemplatePath; nothing here gives it a default
		/// value.
		/// </summary>
		string layoutTemplatePath;

		[WebSysTemplate(
			CommentsEditTemplateName,
			"EventsCommentsEdit_Template_Desc",
			"/Events/",
			false,
			"2009-01-28")]
		public override string LayoutTemplatePath
		{
			get
			{
				return layoutTemplatePath;
			}
			set
			{
				layoutTemplatePath = value;
			}
		}

		#endregion Properties

		#region Methods

		protected override string GetParentItemCommand(string commentParentId)
		{
			// Builds a command rooted at EventsControlPanel that opens EventsItemsView and then
			// EventsItemPreview for the item identified by commentParentId.
			return CreateRootViewCommand(commentParentId, typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemPreview));
		}

		protected override string GetCancelCommand()
		{
			// Cancel leaves the edit form by rebuilding the path from the root panel down to
			// CommentsView, rather than moving within the current host.
			return this.CreateRootViewCommand(typeof(EventsControlPanel), typeof(CommentsView<EventsControlPanel>));
		}

		protected override void RedirectOnSave(string message)
		{
			// After a save, the host switches to EventsCommentsList; null is passed as the first
			// argument and the save message is carried along.
			NavigateHostCommand<EventsCommentsList>(null, message);
		}

		#endregion Methods
	}
    
	public class EventsCommentsList : CommentsList<CommentsView<EventsControlPanel>>
	{
		#region Properties

		protected override string LayoutTemplateName
		{
			get { return CommentsListTemplateName; }
		}

		public const string CommentsListTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.CommentsList.ascx";

		string layoutTemplatePath;
		
		[WebSysTemplate(
			CommentsListTemplateName,
			"EventsCommentsList_Template_Desc",
			"/Events/",
			false,
			"2009-01-14")]
		public override string LayoutTemplatePath
		{
			get
			{
				return layoutTemplatePath;
			}
			set
			{
				layoutTemplatePath = value;
			}
		}

		#endregion Properties

		#region Methods

		protected override string GetEditCommentCommand(string commentId)
		{
			// Edit links stay within the same host and point to EventsCommentsEdit for the given
			// comment id.
			return this.CreateHostViewCommand<EventsCommentsEdit>(commentId);
		}

		protected override string GetParentItemCommand(string commentParentId)
		{
			// This matches the edit form's parent command, so both views open the same event
			// preview for a comment.
			return this.CreateRootViewCommand(commentParentId, typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemPreview));
		}

		#endregion Methods
	}
    
	public class EventsCommentsPreview : CommentsPreview<CommentsView<EventsControlPanel>>
	{
		#region Properties

		protected override string LayoutTemplateName
		{
			get { return CommentsPreviewTemplateName; }
		}

		public const string CommentsPreviewTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.CommentsPreview.ascx";

		string layoutTemplatePath;

		[WebSysTemplate(
			CommentsPreviewTemplateName,
			"EventsCommentsPreview_Template_Desc",
			"/Events/",
			false,
			"2009-01-28")]
		public override string LayoutTemplatePath
		{
			get
			{
				return layoutTemplatePath;
			}
			set
			{
				layoutTemplatePath = value;
			}
		}

		#endregion Properties
	}
}
