namespace Telerik.Events.WebControls
{
    /// <summary>
    /// The 3 geomapping services that are supported.    
    /// </summary>
    public enum GeomappingServices
    {
        /// <summary>
        /// Numbering starts at 1, so a default of 0 matches none of the services.
        /// </summary>
        google = 1,
        yahoo,
        liveSearch
    }
}
