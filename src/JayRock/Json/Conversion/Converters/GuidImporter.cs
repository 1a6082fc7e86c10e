/*
 * Turns a JSON string token into a Guid for the Jayrock importer pipeline, registering Guid as the
 * target type through the base constructor.
 */
using System;

namespace Jayrock.Json.Conversion.Converters {

    #region Importer Class

    public sealed class GuidImporter : ImporterBase {

        public GuidImporter() :
            base(typeof(Guid)) {}

        protected override object ImportFromString(ImportContext context, JsonReader reader) {
            try {
                // Whitespace around the text is trimmed before parsing. Bad formats become a
                // JsonException wrapping the FormatException.
                return ReadReturning(reader, new Guid(reader.Text.Trim()));
            }
            catch (FormatException ex) {
                throw new JsonException(ex.Message, ex);
            }
        }

    }
    
    #endregion

}
