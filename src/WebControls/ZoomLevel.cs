/*
 * Map zoom levels, numbered from street (0) up through city, state, country.
 */
namespace Telerik.Events.WebControls
{
    public enum ZoomLevel
    {
        STREET_ZOOM = 0,
        CITY_ZOOM,
        STATE_ZOOM,
        COUNTRY_ZOOM,
    }
}
