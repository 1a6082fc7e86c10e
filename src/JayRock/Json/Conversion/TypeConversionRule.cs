using System;

namespace Jayrock.Json.Conversion
{
    #region IJsonExportable Interface

    /// <summary>
    /// Defines a interface for self-exporting a live object. The specialized
    /// export implementation avoids the reflection penalty and conversion
    /// rule look-up.
    /// </summary>

    public interface IJsonExportable
    {
        /// <summary>
        /// Unlike IExporter.Export, there is no value parameter; the instance exports itself.
        /// </summary>
        void Export(ExportContext context, JsonWriter writer);
    }

    #endregion

    #region IJsonImportable Interface

    /// <summary>
    /// Defines a interface for an object that can import its state from
    /// a JSON representation.
    /// </summary>

    public interface IJsonImportable
    {
        /// <summary>
        /// Fills this existing instance from the reader and returns nothing, unlike
        /// IImporter.Import, which returns the imported object.
        /// </summary>
        void Import(ImportContext context, JsonReader reader);
    }

    #endregion

    #region IExporter Interface

    /// <summary>
    /// Defines an interface for a object that can export a type (its input 
    /// type) into a JSON representation.
    /// </summary>

    public interface IExporter
    {
        /// <summary>
        /// Gets the input type of the exporter.
        /// </summary>

        Type InputType { get; }

        /// <summary>
        /// Exports a given object as JSON to a writer given an context.
        /// </summary>

        void Export(ExportContext context,
                    object value, JsonWriter writer);
    }

    #endregion

    #region IImporter Interface

    /// <summary>
    /// Defines an interface for an object that can import a type (its 
    /// output type) from a JSON representation into a live object.
    /// </summary>

    public interface IImporter
    {
        /// <summary>
        /// Gets the output type of the importer.
        /// </summary>

        Type OutputType { get; }

        /// <summary>
        /// Read the next JSON object from the reader and then converts
        /// the object given a context.
        /// </summary>

        object Import(ImportContext context, JsonReader reader);
    }

    #endregion
}
