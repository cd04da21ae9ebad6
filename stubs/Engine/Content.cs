// Stand-in for the host content-management system that loads the module: its content items,
// content providers (kept in memory for the life of the application) and the content manager.
// Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Linq;
using System.Web.Configuration;
using Telerik.Cms.Engine.Configuration;
using Telerik.Security.Permissions;
using Telerik.Security.Permissions;

namespace Telerik.Cms.Engine
{
	/// <summary>A content item of a provider.</summary>
	public interface IContent
	{
		Guid ID { get; }
		string Url { get; set; }
		string ProviderName { get; }
		ContentStatus Status { get; set; }
		Guid Owner { get; set; }
		DateTime DateCreated { get; }
		DateTime DateModified { get; set; }
		int Version { get; }
		object Content { get; set; }
		IList<string> Tags { get; }
		IEnumerable<string> MetaDataKeys { get; }
		object GetMetaData(string key);
		void SetMetaData(string key, object value);
	}

	/// <summary>A content item of a provider.</summary>
	[Serializable]
	public class ContentItem : IContent
	{
		private readonly Dictionary<string, object> meta = new Dictionary<string, object>();
		private readonly List<string> tags = new List<string>();
		[NonSerialized]
		private ContentProvider provider;

		public ContentItem(ContentProvider provider)
		{
			this.provider = provider;
			this.ID = Guid.NewGuid();
			this.DateCreated = this.DateModified = DateTime.Now;
			this.Url = string.Empty;
		}

		public Guid ID { get; private set; }
		public string Url { get; set; }
		public string ProviderName { get { return this.provider.Name; } }
		public ContentStatus Status { get; set; }
		public Guid Owner { get; set; }
		public DateTime DateCreated { get; private set; }
		public DateTime DateModified { get; set; }
		public int Version { get; internal set; }
		public object Content { get; set; }
		public IList<string> Tags { get { return this.tags; } }
		public IEnumerable<string> MetaDataKeys { get { return this.meta.Keys; } }

		/// <summary>The value of a meta field; an unset text field gives an empty string.</summary>
		public object GetMetaData(string key)
		{
			object value;
			if (this.meta.TryGetValue(key, out value))
				return value;
			IMetaInfo info;
			return this.provider.MetaKeys.TryGetValue(key, out info) ? info.DefaultValue : null;
		}

		public void SetMetaData(string key, object value)
		{
			this.meta[key] = value;
		}

		/// <summary>A copy of this item as it is now, kept as one version.</summary>
		public ContentItem Copy()
		{
			ContentItem copy = new ContentItem(this.provider);
			copy.ID = this.ID;
			copy.Url = this.Url;
			copy.Status = this.Status;
			copy.Owner = this.Owner;
			copy.DateCreated = this.DateCreated;
			copy.DateModified = this.DateModified;
			copy.Version = this.Version;
			copy.Content = this.Content;
			copy.tags.AddRange(this.tags);
			foreach (var pair in this.meta)
				copy.meta[pair.Key] = pair.Value;
			return copy;
		}
	}

	/// <summary>
	/// The content provider: keeps its items, their versions and its categories in memory for the
	/// life of the application. Settings: metaFields ("Key:Type" or "Key:Type:required", comma separated),
	/// allowComments, allowWorkflow, allowLocalization, contentExtension, commandPanelTemplate.
	/// </summary>
	public class ContentProvider : ProviderBase
	{
		private readonly object sync = new object();
		private readonly Dictionary<Guid, ContentItem> items = new Dictionary<Guid, ContentItem>();
		private readonly Dictionary<Guid, List<ContentItem>> versions = new Dictionary<Guid, List<ContentItem>>();
		private readonly List<ICategory> categories = new List<ICategory>();
		private readonly Dictionary<string, IMetaInfo> metaKeys = new Dictionary<string, IMetaInfo>();
		private readonly List<Comment> comments = new List<Comment>();

		public override void Initialize(string name, NameValueCollection config)
		{
			base.Initialize(name, config);
			this.Permissions = new GlobalPermissions(name);
			this.AllowComments = "true".Equals(config["allowComments"], StringComparison.OrdinalIgnoreCase);
			this.AllowWorkflow = "true".Equals(config["allowWorkflow"], StringComparison.OrdinalIgnoreCase);
			this.AllowLocalization = "true".Equals(config["allowLocalization"], StringComparison.OrdinalIgnoreCase);
			this.ContentExtension = config["contentExtension"] ?? ".aspx";
			this.CommandPanelTemplate = config["commandPanelTemplate"] ?? string.Empty;
			this.UrlFormatQueryStringIndex = -1;
			foreach (string field in (config["metaFields"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = field.Split(':');
				this.metaKeys[parts[0].Trim()] = new MetaInfo(parts[0].Trim(), (MetaValueTypes)Enum.Parse(typeof(MetaValueTypes), parts[1].Trim()), parts.Length > 2 && parts[2].Trim() == "required");
			}
		}

		public GlobalPermissions Permissions { get; private set; }
		public bool AllowComments { get; set; }
		public bool AllowWorkflow { get; set; }
		public bool AllowLocalization { get; set; }
		public string ContentExtension { get; set; }
		public int UrlFormatQueryStringIndex { get; set; }
		public string CommandPanelTemplate { get; set; }

		public IDictionary<string, IMetaInfo> MetaKeys
		{
			get { return this.metaKeys; }
		}

		public virtual IContent CreateContent()
		{
			return new ContentItem(this);
		}

		public virtual IContent GetContent(Guid id)
		{
			lock (this.sync)
			{
				ContentItem item;
				return this.items.TryGetValue(id, out item) ? item : null;
			}
		}

		/// <summary>The items that satisfy every statement of the filter, tag and status.</summary>
		public virtual IList<IContent> GetContent(string tag, ContentStatus? status, IMetaSearchInfo[] filter)
		{
			DateTime now = DateTime.Now;
			lock (this.sync)
			{
				return this.items.Values.Where(i =>
					(string.IsNullOrEmpty(tag) || i.Tags.Contains(tag)) &&
					(status == null || i.Status == status) &&
					Matches(i, filter, now)).Cast<IContent>().ToList();
			}
		}

		/// <summary>All "and" statements hold, and one "or" statement when there are any.</summary>
		public static bool Matches(IContent item, IMetaSearchInfo[] filter, DateTime now)
		{
			if (filter == null)
				return true;
			bool anyOr = false, orHolds = false;
			foreach (IMetaSearchInfo statement in filter)
			{
				bool holds = statement.Matches(item, now);
				if (statement.JoinType == JoinType.Or)
				{
					anyOr = true;
					orHolds |= holds;
				}
				else if (!holds)
					return false;
			}
			return !anyOr || orHolds;
		}

		/// <summary>Stores the item and keeps this state of it as a new version.</summary>
		public virtual void SaveContent(IContent content)
		{
			ContentItem item = (ContentItem)content;
			lock (this.sync)
			{
				item.DateModified = DateTime.Now;
				List<ContentItem> list;
				if (!this.versions.TryGetValue(item.ID, out list))
					this.versions[item.ID] = list = new List<ContentItem>();
				item.Version = list.Count + 1;
				list.Add(item.Copy());
				this.items[item.ID] = item;
			}
		}

		public virtual void DeleteContent(Guid id)
		{
			lock (this.sync)
			{
				this.items.Remove(id);
				this.versions.Remove(id);
			}
		}

		/// <summary>The saved versions of an item, oldest first.</summary>
		public virtual IList<IContent> GetVersions(Guid id)
		{
			lock (this.sync)
			{
				List<ContentItem> list;
				return this.versions.TryGetValue(id, out list) ? list.Cast<IContent>().ToList() : new List<IContent>();
			}
		}

		public virtual IList GetCategories()
		{
			lock (this.sync)
				return new ArrayList(this.categories);
		}

		public virtual ICategory CreateCategory(string name)
		{
			ICategory category = new Category(name);
			lock (this.sync)
				this.categories.Add(category);
			return category;
		}

		/// <summary>Renames a category; the items in it (by their category fields) follow it.</summary>
		public virtual void RenameCategory(Guid id, string name)
		{
			lock (this.sync)
			{
				ICategory category = this.categories.FirstOrDefault(c => c.ID == id);
				if (category == null)
					return;
				this.MoveItems(category.CategoryName, name);
				category.CategoryName = name;
			}
		}

		/// <summary>Deletes a category; the items in it are left without one.</summary>
		public virtual void DeleteCategory(Guid id)
		{
			lock (this.sync)
			{
				foreach (ICategory category in this.categories.Where(c => c.ID == id))
					this.MoveItems(category.CategoryName, string.Empty);
				this.categories.RemoveAll(c => c.ID == id);
			}
		}

		/// <summary>Sets the category fields (of type Taxon) that hold one category name to another.</summary>
		private void MoveItems(string from, string to)
		{
			foreach (IMetaInfo info in this.metaKeys.Values.Where(k => k.ValueType == MetaValueTypes.Taxon))
				foreach (ContentItem item in this.items.Values.Where(i => string.Equals(Convert.ToString(i.GetMetaData(info.Key)), from, StringComparison.OrdinalIgnoreCase)))
					item.SetMetaData(info.Key, to);
		}

		/// <summary>The comments on this provider's items, newest first.</summary>
		public virtual IList<Comment> GetComments()
		{
			lock (this.sync)
				return this.comments.OrderByDescending(c => c.Posted).ToList();
		}

		/// <summary>Adds a comment, or keeps the changes of one already there.</summary>
		public virtual void SaveComment(Comment comment)
		{
			lock (this.sync)
			{
				if (!this.comments.Contains(comment))
					this.comments.Add(comment);
			}
		}
	}

	/// <summary>A visitor's comment on a content item.</summary>
	public class Comment
	{
		public Comment(Guid parentId, string author, string text)
		{
			this.ID = Guid.NewGuid();
			this.ParentID = parentId;
			this.Author = author;
			this.Text = text;
			this.Posted = DateTime.Now;
		}

		public Guid ID { get; private set; }
		public Guid ParentID { get; private set; }
		public string Author { get; set; }
		public string Text { get; set; }
		public DateTime Posted { get; private set; }
	}

	/// <summary>The configured content providers by name.</summary>
	public class ContentProviderCollection : ProviderCollection
	{
		public new ContentProvider this[string name]
		{
			get
			{
				ContentProvider provider = (ContentProvider)base[name];
				if (provider == null)
					throw new KeyNotFoundException("No content provider named '" + name + "'.");
				return provider;
			}
		}
	}

	/// <summary>Reaches the content of one provider.</summary>
	public class ContentManager
	{
		private static ContentProviderCollection providers;
		private static readonly object sync = new object();
		private readonly ContentProvider provider;

		public ContentManager()
			: this(null)
		{
		}

		public ContentManager(string providerName)
		{
			this.provider = Providers[string.IsNullOrEmpty(providerName) ? ContentSection.Current.DefaultProvider : providerName];
		}

		/// <summary>The providers of the host's configuration section, created once.</summary>
		public static ContentProviderCollection Providers
		{
			get
			{
				lock (sync)
				{
					if (providers == null)
					{
						var collection = new ContentProviderCollection();
						ProvidersHelper.InstantiateProviders(ContentSection.Current.Providers, collection, typeof(ContentProvider));
						collection.SetReadOnly();
						providers = collection;
					}
					return providers;
				}
			}
		}

		public ContentProvider Provider
		{
			get { return this.provider; }
		}

		/// <summary>The filter statements of this manager's queries.</summary>
		public string FilterExpression { get; set; }

		public IDictionary<string, IMetaInfo> MetaKeys
		{
			get { return this.provider.MetaKeys; }
		}

		/// <summary>The statements of a filter expression.</summary>
		public IMetaSearchInfo[] GetFilter(string filterExpression)
		{
			return ContentViewFiltering.ContentFilterBuilder.Parse(filterExpression)
				.Select(s => s.ToMetaSearchInfo(this.MetaKeys)).ToArray();
		}

		public IContent CreateContent()
		{
			return this.provider.CreateContent();
		}

		public IContent GetContent(Guid id)
		{
			return this.provider.GetContent(id);
		}

		public IList<IContent> GetContent(string tag, ContentStatus? status, IMetaSearchInfo[] filter)
		{
			return this.provider.GetContent(tag, status, filter);
		}

		public void SaveContent(IContent content)
		{
			this.provider.SaveContent(content);
		}

		public void DeleteContent(Guid id)
		{
			this.provider.DeleteContent(id);
		}

		public IList GetCategories()
		{
			return this.provider.GetCategories();
		}

		public GlobalPermissions Permissions
		{
			get { return this.provider.Permissions; }
		}

		public GlobalPermission GetPermission()
		{
			return this.GetPermission(CrudRights.View);
		}

		public GlobalPermission GetPermission(int requestRights)
		{
			return new GlobalPermission(this.Permissions, requestRights);
		}

		public GlobalPermission GetPermission(Guid contentOwnerId)
		{
			return this.GetPermission();
		}

		public GlobalPermission GetPermission(Guid contentOwnerId, int requestRights)
		{
			return this.GetPermission(requestRights);
		}

		public GlobalPermission GetPermission(IContent contentOwner)
		{
			return this.GetPermission();
		}

		public GlobalPermission GetPermission(IContent contentOwner, int requestRights)
		{
			return this.GetPermission(requestRights);
		}
	}
}

namespace Telerik.Cms.Engine.Configuration
{
	/// <summary>
	/// The host's configuration section "telerik/cmsEngine": the default provider, the content
	/// providers and the rights that the current user holds.
	/// </summary>
	public class ContentSection : ConfigurationSection
	{
		public static ContentSection Current
		{
			get { return (ContentSection)ConfigurationManager.GetSection("telerik/cmsEngine"); }
		}

		[ConfigurationProperty("defaultProvider")]
		public string DefaultProvider
		{
			get { return (string)this["defaultProvider"]; }
		}

		/// <summary>The rights of the current user, e.g. "View,Create,Modify,Delete".</summary>
		[ConfigurationProperty("userRights", DefaultValue = "View,Create,Modify,Delete")]
		public string UserRightsText
		{
			get { return (string)this["userRights"]; }
		}

		public int UserRights
		{
			get { return CrudRights.Parse(this.UserRightsText); }
		}

		[ConfigurationProperty("providers")]
		public ProviderSettingsCollection Providers
		{
			get { return (ProviderSettingsCollection)this["providers"]; }
		}

		/// <summary>
		/// The section is never changed in code: when the site's configuration is saved, it is
		/// written back as it was read (with the providers' own settings).
		/// </summary>
		protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
		{
			return this.SectionInformation.GetRawXml() ?? base.SerializeSection(parentElement, name, saveMode);
		}
	}
}
