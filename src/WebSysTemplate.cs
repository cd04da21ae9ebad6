using System;
using System.Text;
using Telerik.Web;

namespace Telerik.Events
{
    /// <summary>
    /// Marks a property as pointing to an embedded control template, with a description that is
    /// localized from the module's resources.
    /// </summary>
    [global::System.AttributeUsage(AttributeTargets.Property)]
    internal class WebSysTemplate : EmbeddedTemplateAttribute
    {
        public WebSysTemplate(string resourceName, string description, string defaultExtPath, bool isFrontEnd , string lastModified)
            : base(resourceName, description, defaultExtPath, isFrontEnd, lastModified)
        { }

        public override string Description
        {
            get
            {
                // The base description is used as a resource key. A key that is missing from the
                // resources yields null.
                return Resources.Messages.ResourceManager.GetString(base.Description);
            }
        }

        /// <summary>
        /// When implemented in a derived class, gets a unique identifier for this <see cref="T:System.Attribute"></see>.
        /// </summary>
        /// <returns>An <see cref="T:System.Object"></see> that is a unique identifier for the attribute.</returns>
        public override object TypeId
        {
            get
            {
                // Returning the base attribute type makes this attribute count as an
                // EmbeddedTemplateAttribute when attributes are compared or de-duplicated.
                return typeof(EmbeddedTemplateAttribute);
            }
        }

    }
}
