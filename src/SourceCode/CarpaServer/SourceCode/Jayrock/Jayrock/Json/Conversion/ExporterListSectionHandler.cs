using Jayrock.Configuration;

namespace Jayrock.Json.Conversion
{
    /// <summary>
    /// Handles the &lt;exporter&gt; element of the conversion section.
    /// </summary>

    internal sealed class ExporterListSectionHandler : TypeListSectionHandler
    {
        /// <summary>
        /// Passes the element name "exporter" and IExporter as the list's type to the base handler.
        /// </summary>
        public ExporterListSectionHandler() 
            : base("exporter", typeof(IExporter)) {}
    }
}
