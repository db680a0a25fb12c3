/*
 * Holds boolean flags that choose which helper code is generated. Child elements of a settings
 * element can override the flags, and each child carries a generate attribute.
 */
using System.Linq;
using System.Xml;

namespace SOLRIFEN.Dataness.Common.Configuration;

public class DatanessGeneratorSettings
{
    /// <summary>
    /// Item collection extensions and validation rules default to true, while hashing and
    /// encryption utilities default to false.
    /// </summary>
    public bool GenerateItemCollectionExtensions { get; set; } = true;
    public bool GenerateAutomaticValidationRules { get; set; } = true;
    public bool GenerateHashingUtils { get; private set; }
    public bool GenerateEncryptionUtils { get; private set; }

    /// <summary>
    /// DatanessConfiguration uses this constructor for the defaults when no settings element
    /// exists.
    /// </summary>
    internal DatanessGeneratorSettings()
    {
    }

    public DatanessGeneratorSettings(XmlElement settings)
    {
        ParseSettings(settings);
    }

    private void ParseSettings(XmlElement settings)
    {
        var childNodes = settings.ChildNodes.OfType<XmlElement>();

        foreach (var child in childNodes)
        {
            HandleSetting(child);
        }
    }

    private void HandleSetting(XmlElement setting)
    {
        // Unrecognised setting names are ignored, and a repeated name lets the last value win.
        switch (setting.Name)
        {
            case "itemcollectionextensions":
                // bool.Parse accepts only true or false, ignoring case, so a missing generate
                // attribute gives an empty string and throws FormatException.
                GenerateItemCollectionExtensions = bool.Parse(setting.GetAttribute("generate"));
                break;

            case "automaticvalidationrules":
                GenerateAutomaticValidationRules = bool.Parse(setting.GetAttribute("generate"));
                break;

            case "generatehashingutils":
                GenerateHashingUtils = bool.Parse(setting.GetAttribute("generate"));
                break;

            case "generateencryptionutils":
                GenerateEncryptionUtils = bool.Parse(setting.GetAttribute("generate"));
                break;
        }
    }
}
