using System.Configuration;

namespace Telerik.Events.Configuration
{
	/// <summary>
	/// Represents the events configuration section.
	/// </summary>
	public class SectionHandler : ConfigurationSection 
	{

		/// <summary>
		/// Gets or sets the name of the default provider.
		/// </summary>
		/// <value>The name of the default provider.</value>
		[ConfigurationProperty("defaultProvider")]
		[StringValidator]
		public string DefaultProvider 
		{
			get 
			{ 
				return (string)this["defaultProvider"]; 
			}
			set 
			{
				this["defaultProvider"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the size of the streaming chunk in bytes.
		/// </summary>
		/// <value>The size of the streaming chunk.</value>
		[ConfigurationProperty("streamingChunkSize", IsRequired = false, DefaultValue = 52428800L)]
		[LongValidator(MinValue = 1)]
		public long StreamingChunkSize
		{
			get
			{
				return (long)this["streamingChunkSize"];
			}
			set 
			{
				this["streamingChunkSize"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the file streaming is enabled.
		/// </summary>
		/// <value><c>true</c> if file streaming is enabled; otherwise, <c>false</c>.</value>
		[ConfigurationProperty("streamingIsEnabled", IsRequired = false, DefaultValue = false)]
		public bool StreamingIsEnabled
		{
			get
			{
				return (bool)this["streamingIsEnabled"];
			}
			set 
			{
				this["streamingIsEnabled"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the default generic content provider.
		/// </summary>
		/// <value>The name of the default generic content provider.</value>
		[ConfigurationProperty("defaultGenericProvider")]
		[StringValidator]
		public string DefaultContentProvider 
		{
			get 
			{ 
				return (string)this["defaultGenericProvider"]; 
			}
			set 
			{
				this["defaultGenericProvider"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the google maps API key.
		/// </summary>
		/// <value>The google maps API key.</value>
		[ConfigurationProperty("googleMapsAPIKey", IsRequired = false)]
		public string GoogleMapsAPIKey
		{
			get 
			{ 
				return (string)this["googleMapsAPIKey"]; 
			}
			set 
			{
				this["googleMapsAPIKey"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the google maps API url.
		/// </summary>
		/// <value>The google maps API url.</value>
		[ConfigurationProperty("googleMapsAPIUrl", DefaultValue="http://maps.google.com/maps?file=api&v=2.x&key=", IsRequired = false)]
		public string GoogleMapsAPIUrl
		{
			get 
			{ 
				return (string)this["googleMapsAPIUrl"]; 
			}
			set 
			{
				this["googleMapsAPIUrl"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the yahoomaps API key.
		/// </summary>
		/// <value>The yahoomaps API key.</value>
		[ConfigurationProperty("yahooMapsAPIKey", IsRequired = false)]
		public string YahooMapsAPIKey
		{
			get 
			{ 
				return (string)this["yahooMapsAPIKey"]; 
			}
			set 
			{
				this["yahooMapsAPIKey"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the yahoomaps API url.
		/// </summary>
		/// <value>The yahoomaps API url.</value>
		[ConfigurationProperty("yahooMapsAPIUrl", DefaultValue="http://api.maps.yahoo.com/ajaxymap?v=3.7&appid=", IsRequired = false)]
		public string YahooMapsAPIUrl
		{
			get 
			{ 
				return (string)this["yahooMapsAPIUrl"]; 
			}
			set 
			{
				this["yahooMapsAPIUrl"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the live search maps API url.
		/// </summary>
		/// <value>The live search maps API url.</value>
		[ConfigurationProperty("liveSearchMapsAPIUrl", DefaultValue="http://dev.virtualearth.net/mapcontrol/mapcontrol.ashx?v=6", IsRequired = false)]
		public string LiveSearchMapsAPIUrl
		{
			get 
			{ 
				return (string)this["liveSearchMapsAPIUrl"]; 
			}
			set 
			{
				this["liveSearchMapsAPIUrl"] = value; 
			}
		}


		/// <summary>
		/// Gets the providers definitions defined in the configuration file.
		/// </summary>
		/// <value>The providers.</value>
		[ConfigurationProperty("providers")]
		public ProviderSettingsCollection Providers 
		{
			get 
			{
				return (ProviderSettingsCollection) this["providers"]; 
			}
		}


		/// <summary>
		/// Gets the generic content providers defined in the configuration file.
		/// </summary>
		/// <value>The generic content providers.</value>
		[ConfigurationProperty("genericContentProviders")]
		public GenericContentSettingsCollection GenericContentProviders 
		{
			get 
			{
				return (GenericContentSettingsCollection) this["genericContentProviders"]; 
			}
		}


		/// <summary>
		/// Gets or sets the name of the streaming provider.
		/// </summary>
		/// <value>The name of the streaming provider.</value>
		[StringValidator]
		[ConfigurationProperty("streamingProviderName", DefaultValue="Nolics", IsRequired=false)]
		public string StreamingProviderName
		{
			get
			{
				return (string)this["streamingProviderName"];
			}
			set 
			{
				this["streamingProviderName"] = value;
			}
		}

		/// <summary>
		/// Writes the section back as it was read, with the current values of its text attributes,
		/// so that its provider lists are kept whatever the runtime's own serializer does with
		/// collections that did not change.
		/// </summary>
		protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
		{
			string raw = this.SectionInformation.GetRawXml();
			if (string.IsNullOrEmpty(raw))
			{
				return base.SerializeSection(parentElement, name, saveMode);
			}
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(raw);
			foreach (ConfigurationProperty property in this.Properties)
			{
				string value = this[property] as string;
				if (value != null && (document.DocumentElement.HasAttribute(property.Name) || value != (string)property.DefaultValue))
				{
					document.DocumentElement.SetAttribute(property.Name, value);
				}
			}
			return document.OuterXml;
		}
	}
}
