/*
 * Declares the operations an events store offers: creating and saving events, listing them all or
 * by date range with a sort expression and optionally a tag, metadata filters and a content
 * status, finding one by its own ID or by its content item's ID, and deleting with a choice to
 * also remove the linked content item. The key properties are read-only names.
 */
using System;
using System.Collections.Generic;
using Telerik.Cms.Engine;

namespace Telerik.Events
{
    public interface IEventsProvider
    {
        /// <summary>
        /// Creates a new Event.
        /// </summary>
        IEvent CreateEvent();

        void SaveEvent(IEvent _event);

        /// <summary>
        /// Gets all of the events.
        /// </summary>
        System.Collections.IList GetEvents();


        System.Collections.IList GetEvents(DateTime from, DateTime to, string sortExp);

        System.Collections.IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName);

        System.Collections.IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName, params IMetaSearchInfo[] filter);

        /// <summary>
        /// Status is nullable, so a caller can pass no status at all.
        /// </summary>
        System.Collections.IList GetEvents(DateTime from, DateTime to, string sortExp, string tagName, ContentStatus? status, params IMetaSearchInfo[] filter);

        IEvent GetEvent(Guid eventId);

        IEvent GetEventByContentId(Guid contentId);

        void DeleteEvent(Guid eventId, bool deleteContentItem);

        void DeleteEvent(IEvent _event, bool deleteContentItem);


        string ContentItemKey
        {
            get;
        }

        string ContentTagKey
        {
            get;
        }

        string ContentCategoryKey
        {
            get;
        }

        string ContentPageKey
        {
            get;
        }
        string ContentProviderKey
        {
            get;
        }
    }
}
