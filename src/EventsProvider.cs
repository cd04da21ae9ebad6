namespace Telerik.Events
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Telerik.Cms.Engine;

	/// <summary>
	/// The events provider: a content provider that keeps one event for each of its content items
	/// that carries the configured event start and end fields.
	/// </summary>
	public class EventsProvider : ContentProvider, IEventsProvider
	{
		private readonly object sync = new object();
		private readonly Dictionary<Guid, Event> events = new Dictionary<Guid, Event>();

		/// <summary>
		/// Saves the content item, then creates, updates or removes its event as the item's start
		/// and end fields say.
		/// </summary>
		public override void SaveContent(IContent content)
		{
			base.SaveContent(content);
			lock (this.sync)
			{
				object start = content.GetMetaData(this.Settings.EventStartField);
				object end = content.GetMetaData(this.Settings.EventEndField);
				Event item = (Event)this.GetEventByContentId(content.ID);
				if (start is DateTime && end is DateTime)
				{
					if (item == null)
					{
						item = new Event(this);
						item.ContentID = content.ID;
						this.events[item.ID] = item;
					}
					item.Start = (DateTime)start;
					item.End = (DateTime)end;
				}
				else if (item != null)
				{
					this.events.Remove(item.ID);
				}
			}
		}

		/// <summary>Deletes the content item and its event.</summary>
		public override void DeleteContent(Guid id)
		{
			base.DeleteContent(id);
			lock (this.sync)
			{
				IEvent item = this.GetEventByContentId(id);
				if (item != null)
				{
					this.events.Remove(item.ID);
				}
			}
		}

		private Configuration.GenericContentElement Settings
		{
			get { return EventsManager.ContentSettings[this.Name]; }
		}

		#region IEventsProvider Members

		public IEvent CreateEvent()
		{
			return new Event(this);
		}

		/// <summary>Stores the event and writes its start and end into its content item.</summary>
		public void SaveEvent(IEvent _event)
		{
			lock (this.sync)
			{
				this.events[_event.ID] = (Event)_event;
			}
			IContent content = _event.ContentItem;
			if (content != null)
			{
				content.SetMetaData(this.Settings.EventStartField, _event.Start);
				content.SetMetaData(this.Settings.EventEndField, _event.End);
				base.SaveContent(content);
			}
		}

		public IList GetEvents()
		{
			lock (this.sync)
			{
				return new ArrayList(this.events.Values);
			}
		}

		public IList GetEvents(DateTime from, DateTime to, string sortExp)
		{
			return this.GetEvents(from, to, sortExp, null, (ContentStatus?)null, null);
		}

		public IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName)
		{
			return this.GetEvents(from, to, sortExp, tagName, (ContentStatus?)null, null);
		}

		public IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName, params IMetaSearchInfo[] filter)
		{
			return this.GetEvents(from, to, sortExp, tagName, null, filter);
		}

		/// <summary>
		/// The events whose time overlaps [from, to] and whose content item has the tag, the status
		/// and passes the filter, sorted by the sort expression (by start when it is empty).
		/// </summary>
		public IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName, ContentStatus? status, params IMetaSearchInfo[] filter)
		{
			DateTime now = DateTime.Now;
			List<Event> found;
			lock (this.sync)
			{
				found = this.events.Values.Where(e => e.Start <= to && e.End >= from).ToList();
			}
			found = found.Where(e =>
			{
				IContent content = e.ContentItem;
				return content != null
					&& (string.IsNullOrEmpty(tagName) || content.Tags.Contains(tagName))
					&& (status == null || content.Status == status)
					&& Matches(content, filter, now);
			}).ToList();
			IEnumerable<Event> sorted = ContentSorter.Sort(found, string.IsNullOrEmpty(sortExp) ? "Start" : sortExp,
				(e, name) => typeof(Event).GetProperty(name) != null ? ContentSorter.ValueOf(e, name) : e.ContentItem.GetMetaData(name));
			return new ArrayList(sorted.ToList());
		}

		public IEvent GetEvent(Guid eventId)
		{
			lock (this.sync)
			{
				Event item;
				return this.events.TryGetValue(eventId, out item) ? item : null;
			}
		}

		public IEvent GetEventByContentId(Guid contentId)
		{
			lock (this.sync)
			{
				return this.events.Values.FirstOrDefault(e => e.ContentID == contentId);
			}
		}

		public void DeleteEvent(Guid eventId, bool deleteContentItem)
		{
			IEvent item = this.GetEvent(eventId);
			if (item != null)
			{
				this.DeleteEvent(item, deleteContentItem);
			}
		}

		public void DeleteEvent(IEvent _event, bool deleteContentItem)
		{
			lock (this.sync)
			{
				this.events.Remove(_event.ID);
			}
			if (deleteContentItem)
			{
				base.DeleteContent(_event.ContentID);
			}
		}

		public string ContentItemKey
		{
			get { return "CntItem"; }
		}

		public string ContentTagKey
		{
			get { return "Tag"; }
		}

		public string ContentCategoryKey
		{
			get { return "Category"; }
		}

		public string ContentPageKey
		{
			get { return "Page"; }
		}

		public string ContentProviderKey
		{
			get { return "CntProv"; }
		}

		#endregion
	}

	/// <summary>
	/// A calendar event of the events provider, linked to its content item.
	/// </summary>
	public class Event : IEvent
	{
		private readonly EventsProvider provider;

		public Event(EventsProvider provider)
		{
			this.provider = provider;
			this.ID = Guid.NewGuid();
			this.Application = "/";
		}

		public Guid ID { get; set; }

		public string Application { get; set; }

		/// <summary>
		/// Gets the title of the event's content item.
		/// </summary>
		public string EventTitle
		{
			get
			{
				IContent content = this.ContentItem;
				return content == null ? string.Empty : Convert.ToString(content.GetMetaData("Title"));
			}
		}

		public Guid ContentID { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }

		public string RecurringRule { get; set; }

		public IContent ContentItem
		{
			get { return this.provider.GetContent(this.ContentID); }
		}
	}
}
