/*
 * Loads appearance templates from an XML file into a map keyed by id. Each template's player
 * class, and its gender when it has one, comes from the underscore-separated parts of its
 * element_name attribute. Names containing "male", which includes "female", give a gendered
 * template; all others give a plain one.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.UnityCommons.XML;
using UnityEngine;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public interface IAppearanceTemplateData : IXMLData
    {
        Dictionary<int, AppearanceTemplate> AppearanceTemplateMap { get; }
    }
}

public class AppearanceTemplateData : XMLDataImpl, IAppearanceTemplateData
{
    private static readonly string APPEARANCE_TEMPLATE_DATA_XML_FILE = "StaticData/appearance_templates";
    //attribs
    private static readonly string UI_TEXTURE_ATTRIBUTE_NAME = "ui_texture";

    private readonly Dictionary<int, AppearanceTemplate> appearanceTemplateMap =
        new Dictionary<int, AppearanceTemplate>();

    public AppearanceTemplateData(XMLParser xmlParser) : base(xmlParser)
    {
    }

    public Dictionary<int, AppearanceTemplate> AppearanceTemplateMap
    {
        get { return this.appearanceTemplateMap; }
    }

    protected override string GetXmlFilePath()
    {
        return APPEARANCE_TEMPLATE_DATA_XML_FILE;
    }

    protected override void parseXml(XMLElement rootElement)
    {
        foreach (
            XMLNode child in rootElement.GetChildren("appearance_template"))
        {
            int id = child.AttributesMap["id"].IntValue();
            // name is optional and defaults to "no-name"; id and element_name are required.
            string name = child.AttributesMap.ContainsKey("name") ? child.AttributesMap["name"].value : "no-name";
            string elementName = child.AttributesMap["element_name"].value;
            var attribs = elementName.Split('_');
            AppearanceTemplate template;
            // Gendered names put the gender first and the class second; "female_novice_hair" would
            // give a gender parsed from "female" and class NOVICE, parsed case-insensitively.
            if (elementName.Contains("male") || elementName.Contains("female"))
            {
                var gender = (Gender) Enum.Parse(typeof (Gender), attribs[0], true);
                PlayerClass playerClass;
                // If the second part is missing or names no class, the exception is caught and the
                // class falls back to NOVICE; a bad gender part is not caught.
                try
                {
                    playerClass = (PlayerClass) Enum.Parse(typeof (PlayerClass), attribs[1], true);
                }
                catch
                {
                    playerClass = PlayerClass.NOVICE;
                }
                template = new GenderAppearanceTemplate(id, elementName, name, playerClass, gender);
            }
            else
            {
                // Without a gender the first part must name a class, otherwise Enum.Parse throws
                // and parsing stops.
                var playerClass = (PlayerClass) Enum.Parse(typeof (PlayerClass), attribs[0], true);
                template = new AppearanceTemplate(id, elementName, name, playerClass);
            }
            // A later template with the same id replaces the earlier one.
            AppearanceTemplateMap[template.Id] = template;
        }
    }
}
