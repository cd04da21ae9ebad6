using System.Configuration;

namespace Telerik.Events.Configuration
{
	/// <summary>
	/// Summary description for GenericContentSettingsCollection.
	/// </summary>
	public class GenericContentSettingsCollection : ConfigurationElementCollection
	{
		/// <summary>
		/// When overridden in a derived class, creates a new <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </summary>
		/// <returns>
		/// A new <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new GenericContentElement();
		}

		/// <summary>
		/// Creates an object that has a specified name and uses the <see cref="T:Telerik.Events.Configuration.GenericContentElement"/> class.
		/// </summary>
		/// <param name="elementName">An <see cref="T:System.String"/> value that must be used to name the <see cref="T:Telerik.Events.Configuration.GenericContentElement"/> object.</param>
		/// <returns>A <see cref="T:Telerik.Events.Configuration.GenericContentElement"/> object with the specified name.</returns>
		protected override ConfigurationElement CreateNewElement(string elementName)
		{
			// The element name given here becomes the provider name, which is also the element
			// key.
			return new GenericContentElement(elementName);
		}

		/// <summary>
		/// When overridden in a derived class, gets the element key for a specified configuration element when overridden in a derived class.
		/// </summary>
		/// <param name="element">The <see cref="T:System.Configuration.ConfigurationElement"/> to return the key for.</param>
		/// <returns>
		/// An <see cref="T:System.Object"/> that acts as the key for the specified <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			// Elements are keyed by provider name, so two entries with the same providerName clash
			// in the collection.
			return ((GenericContentElement)element).ProviderName;
		}


		/// <summary>
		/// Inserts the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		public void Insert(GenericContentElement element)
		{
			// BaseAdd uses the key from GetElementKey, so an element whose provider name is
			// already present clashes with it.
			BaseAdd(element);
		}
	}
}
