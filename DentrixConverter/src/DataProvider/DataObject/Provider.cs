/*
 * Pairs a numeric provider id with its display name as plain settable properties.
 */
namespace DentrixConverter.DataProvider.DataObject
{
    class Provider
    {
        public int ProviderId { get; set; }
        public string ProviderName { get; set; }
    }
}
