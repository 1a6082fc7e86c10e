/*
 * Writes any IDictionary as a JSON object, with one member for each entry.
 */
#region Imports

using System;
using Jayrock.Collections;
using System.Collections;

#endregion

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Converts values typed as <see cref="IDictionary"/> to JSON text.
    /// </summary>

    public sealed class DictionaryExporter : ExporterBase
    {
        public DictionaryExporter(Type inputType) : 
            base(inputType) {}

        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            writer.WriteStartObject();
            IDictionary dictionary = (IDictionary)value;

            // Members come out in the dictionary's own enumeration order.
            foreach (DictionaryEntry entry in dictionary)
            {
                // Each key becomes a member name through ToString, so two keys with the same text
                // produce two members with the same name.
                writer.WriteMember(entry.Key.ToString());
                // Each value goes back through the context, so nested values use the exporter
                // registered for their own type.
                context.Export(entry.Value, writer);
            }

            writer.WriteEndObject();
        }
    }
}
