using System;
using Telerik.Framework.Data;
using Telerik.Cms.Engine;
using Telerik.Framework;
using Telerik.Framework.Data.DynamicProperties;
using Telerik.Framework.Localization;

namespace Telerik.Events
{
    /// <summary>
    /// Represents a calendar event.
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        Guid ID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>The application.</value>
        string Application
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the calendar event title;
        /// </summary>
        /// <value>The calendar event title.</value>
        string EventTitle
        {
            get;
        }

        /// <summary>
        /// Links the event to its content item, and GetEventByContentId looks events up by this
        /// value.
        /// </summary>
        Guid ContentID
        { 
            get; 
            set; 
        }

        DateTime Start
        {
            get;
            set;
        }

        DateTime End
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as text. Its format is set by whoever writes and reads it, not by this contract.
        /// </summary>
        string RecurringRule
        {
            get;
            set;
        }

        IContent ContentItem
        {
            get;
        }
        
    }
}
