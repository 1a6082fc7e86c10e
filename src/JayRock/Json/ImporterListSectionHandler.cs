/*
 * Passes the element name "importer" and the required IImporter type to TypeListSectionHandler,
 * which does all the reading.
 */
#region Using

using Jayrock.Configuration;
using Jayrock.Json.Conversion;

#endregion

namespace Jayrock.Json {
	#region Importer List Section Handler

    internal sealed class ImporterListSectionHandler : TypeListSectionHandler {

        public ImporterListSectionHandler() :
            base("importer", typeof(IImporter)) {}

    }
	
	#endregion
}
