/*
 * Base for data classes loaded from an XML TextAsset under Resources. The subclass supplies the
 * path and handles the parsed root element. LoadXMLData loads the asset, parses it with xmlParser,
 * and passes the root to the subclass. The parser is set to null in finally, so a second load hits
 * a null parser inside the try and only logs an error.
 */
using System;
using UnityEngine;

namespace CalvoTra.UnityCommons.XML
{
    public abstract class XMLDataImpl
    {
        protected XMLParser xmlParser;

        protected XMLDataImpl(XMLParser xmlParser)
        {
            this.xmlParser = xmlParser;
        }

        protected abstract string GetXmlFilePath();

        public void LoadXMLData()
        {
            string filePath = GetXmlFilePath();
            // Resources.Load returns null for a missing asset, and temp.name then throws outside
            // the try.
            TextAsset temp = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
            parseXml(temp.name, temp.text);
        }
		
        protected void parseXml(string fileName, string xmlString)
        {
            try
            {
                XMLElement root = xmlParser.Parse(xmlString);
                parseXml(root);
            } catch (Exception ex)
            {
                // Parse and handler failures are only logged, so LoadXMLData returns normally.
                Debug.LogError("Problem parsing xml from asset file: " + fileName + " error: " + ex);
            } finally
            {
                xmlParser = null;
            }
		
        }

        protected abstract void parseXml(XMLElement rootElement);
    }
}
