/*
 * Holds the JSON exporters, keyed by the input type each one handles, so an exporter can be found
 * by type and replaced by another for the same type.
 */
#region Imports

using Jayrock.Collections;

#endregion

namespace Jayrock.Json.Conversion
{
    #region Node

    [System.Serializable]
    internal sealed class ExporterCollection : KeyedCollection
    {
        #region Indexer
        public IExporter this[System.Type type]
        {
            // The lookup key is the exporter's InputType, as KeyFromValue returns it.
            get { return (IExporter) GetByKey(type); }
        }

        #endregion
        #region Methods

        public void Put(IExporter exporter)
        {
            if (exporter == null) throw new System.ArgumentNullException("exporter");
            // The entry for this input type is removed first, so Add does not meet an existing
            // key; this makes Put a replace-or-insert.
            Remove(exporter.InputType);
            Add(exporter);
        }

        public void Add(IExporter exporter)
        {
            if (exporter == null) throw new System.ArgumentNullException("exporter");
            base.Add(exporter);
        }

        /// <summary>
        /// The base collection uses this to get the key of each stored item, so an item that is not
        /// an IExporter fails the cast.
        /// </summary>
        protected override object KeyFromValue(object value)
        {
            return ((IExporter) value).InputType;
        }

        #endregion
    }

    #endregion
}
