using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Pelridex.Contacts
{

    /// <summary>
    /// Settings of contact and model. If the DataSource is DB, the settings are usually stored in DB.
    /// </summary>
    /// <remarks>This is in the Contacts Mode project, not the data access project, as this interface means more than just data, like special business logic.</remarks>
    public interface ISettingsData
    {

        /// <summary>
        /// Retrieves the predefined field names. Could be kept in response to further queries.
        /// </summary>
        /// <returns>A StringCollection of predefined field names</returns>
        StringCollection GetPredefinedFieldNames();

        /// <summary>
        /// Retrieves the properties of every field, keyed by field name.
        /// </summary>
        Dictionary<string, FieldProperties> GetPropertiesOfFields();


        /// <summary>
        /// Change the schema of a field which already exists.
        /// </summary>
        void UpdateFieldSchema(string fieldName, FieldProperties fieldProperties);

        /// <summary>
        /// Add a new field schema.
        /// </summary>
        /// <remarks>
        /// If the field name does not exist in the DB table, need to update the table schema with AlterTable.
        /// </remarks>
        void AddFieldSchema(string fieldName, FieldProperties fieldSchema);

        /// <summary>
        /// Removes the schema of the named field.
        /// </summary>
        void DeleteFieldSchema(string fieldName);

        /// <summary>
        /// Get names of all sections (predefined).
        /// </summary>
        /// <remarks>
        /// The names of Predefined types are not retrieved from DB as frequently as the Fields.
        /// </remarks>
        StringCollection GetPredefinedSectionNames();

        /// <summary>
        /// Get names of fields come with the section (predefined)
        /// </summary>
        StringCollection GetFieldsOfPredefinedSection(string sectionName);

        /// <summary>
        /// Save a section (predefined) with a collection of field names.
        /// </summary>
        bool SavePredefinedSection(string oldSectionName, string sectionName, StringCollection fieldNames);


        /// <summary>
        /// Delete the section from DB.
        /// </summary>
        bool DeletePredefinedSection(string sectionName);


        /// <summary>
        /// Get surnames of a country.
        /// </summary>
        StringCollection GetSurnames(string countryCode);

        /// <summary>
        /// Get the relationship names so each contact could set a relationship to client.
        /// </summary>
        StringCollection GetRelationshipNames();

        /// <summary>
        /// Get existing values of a particular field. This is used for feeding the pelridex AutoComplete component.
        /// </summary>
        void GetAutoCompleteValuesOfField(string fieldName, IList values);

        /// <summary>
        /// Returns the saved window layout as a single string; the interface gives it no structure,
        /// so its format is whatever the matching update call stored.
        /// </summary>
        string GetWindowsSettings();

        /// <summary>
        /// Saves the window layout string that a later GetWindowsSettings call returns; the result
        /// reports whether the save succeeded.
        /// </summary>
        bool UpdateWindowsSettings(string windowsSettings);

        /// <summary>
        /// Returns the saved window options as a single string, kept apart from the layout string.
        /// </summary>
        string GetWindowsOptions();

        /// <summary>
        /// Saves the window options string; unlike UpdateWindowsSettings it returns no success
        /// flag, so a caller cannot tell from the result whether it was stored.
        /// </summary>
        void UpdateWindowsOptions(string windowsOptions);

    }


}
