/*
 * Builds a tree of XMLElement and XMLText nodes from an XML string in one forward pass over the
 * shared index field. Parse checks what starts at index and hands off to helpers that each move
 * index forward, so ReadStartTag, ReadName, SkipWhitespace, StartsWith and IndexAfter only make
 * sense while Parse is running. Text and attribute values go through DecodeEntities, while CDATA
 * content is kept as written. Closing tags that don't match, tags left open and malformed tags
 * throw FormatException.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Kinds of parsed XML nodes.
/// </summary>
public enum XMLNodeType {
    Text,
    Element
}

/// <summary>
/// Token kinds produced while parsing XML.
/// </summary>
public enum XMLTokenType {
    None,
    Declaration,
    EntityElement,
    StartElement,
    EndElement,
    Attribute,
    Text,
    Entity,
}

public enum XMLParserAttrbuteMode
{
    Name,
    Assignment,
    Value
}

/// <summary>
/// Reads an XML document into XMLElement and XMLText nodes and returns its root element. The
/// declaration, comments, DOCTYPE and whitespace-only text are skipped; the text of an element is
/// its first child.
/// </summary>
public class XMLParser
{
    private string xml;
    private int index;

    /// <summary>
    /// An empty string returns null. Text that comes before the first element is dropped, because
    /// current is still null.
    /// </summary>
    public XMLElement Parse(string xmlString)
    {
        xml = xmlString;
        index = 0;
        XMLElement root = null;
        XMLElement current = null;
        while (index < xml.Length)
        {
            if (xml[index] != '<')
            {
                // A text run goes up to the next '<', or to the end of the input if there is none.
                int end = xml.IndexOf('<', index);
                if (end < 0)
                {
                    end = xml.Length;
                }
                string text = xml.Substring(index, end - index).Trim();
                if (text.Length > 0 && current != null)
                {
                    new XMLText(DecodeEntities(text), current);
                }
                index = end;
            }
            else if (StartsWith("<?"))
            {
                index = IndexAfter("?>");
            }
            else if (StartsWith("<!--"))
            {
                index = IndexAfter("-->");
            }
            else if (StartsWith("<![CDATA["))
            {
                // 9 is the length of "<![CDATA[". For "<![CDATA[a<b]]>" at index 0, start is 9 and
                // IndexAfter gives 15, so Substring(9, 15 - 3 - 9) is "a<b".
                int start = index + 9;
                index = IndexAfter("]]>");
                if (current != null)
                {
                    new XMLText(xml.Substring(start, index - 3 - start), current);
                }
            }
            else if (StartsWith("<!"))
            {
                index = IndexAfter(">");
            }
            else if (StartsWith("</"))
            {
                int end = IndexAfter(">");
                // The name lies between "</" and ">". For "</a >" at 0, end is 5, so Substring(2,
                // 2) is "a ", which trims to "a".
                string name = xml.Substring(index + 2, end - index - 3).Trim();
                if (current == null || current.value != name)
                {
                    throw new System.FormatException("Unexpected closing tag </" + name + "> at " + index);
                }
                // The root has no parent element, so closing it sets current back to null.
                current = current.Parent as XMLElement;
                index = end;
            }
            else
            {
                bool selfClosing;
                XMLElement element = ReadStartTag(current, out selfClosing);
                if (root == null)
                {
                    root = element;
                }
                // A self-closing element never becomes current, so the nodes that follow attach to
                // its parent.
                if (!selfClosing)
                {
                    current = element;
                }
            }
        }
        if (current != null)
        {
            throw new System.FormatException("Missing closing tag </" + current.value + ">");
        }
        return root;
    }

    private XMLElement ReadStartTag(XMLElement parent, out bool selfClosing)
    {
        // Steps past the '<' so that ReadName starts on the tag name.
        index++;
        string name = ReadName();
        List<XMLAttribute> attributes = new List<XMLAttribute>();
        while (true)
        {
            SkipWhitespace();
            if (index >= xml.Length)
            {
                throw new System.FormatException("Unterminated tag <" + name);
            }
            if (StartsWith("/>"))
            {
                index += 2;
                selfClosing = true;
                break;
            }
            if (xml[index] == '>')
            {
                index++;
                selfClosing = false;
                break;
            }
            string attributeName = ReadName();
            SkipWhitespace();
            if (index >= xml.Length || xml[index] != '=')
            {
                throw new System.FormatException("Attribute " + attributeName + " has no value in <" + name + ">");
            }
            index++;
            SkipWhitespace();
            char quote = xml[index];
            // The value ends at the next copy of the opening quote, so "it's" is allowed inside
            // double quotes.
            int end = xml.IndexOf(quote, index + 1);
            if ((quote != '"' && quote != '\'') || end < 0)
            {
                throw new System.FormatException("Attribute " + attributeName + " is not quoted in <" + name + ">");
            }
            attributes.Add(new XMLAttribute(attributeName, DecodeEntities(xml.Substring(index + 1, end - index - 1))));
            index = end + 1;
        }
        return new XMLElement(name, parent, new List<XMLNode>(), attributes);
    }

    private string ReadName()
    {
        int start = index;
        // For "<a/>" the name stops before '/' and comes out as "a".
        while (index < xml.Length && !char.IsWhiteSpace(xml[index]) && xml[index] != '>' && xml[index] != '/' && xml[index] != '=')
        {
            index++;
        }
        if (index == start)
        {
            throw new System.FormatException("Name expected at " + start);
        }
        return xml.Substring(start, index - start);
    }

    private void SkipWhitespace()
    {
        while (index < xml.Length && char.IsWhiteSpace(xml[index]))
        {
            index++;
        }
    }

    private bool StartsWith(string token)
    {
        // Only token.Length characters are compared. Near the end of the input the shorter
        // remainder doesn't match, so this returns false instead of throwing.
        return string.CompareOrdinal(xml, index, token, 0, token.Length) == 0;
    }

    private int IndexAfter(string token)
    {
        int end = xml.IndexOf(token, index, System.StringComparison.Ordinal);
        if (end < 0)
        {
            throw new System.FormatException("Missing " + token + " after " + index);
        }
        // Returns the position just past the token, which the caller uses as the new index.
        return end + token.Length;
    }

    private static string DecodeEntities(string text)
    {
        // Input with no '&' is returned unchanged, and no builder is made.
        if (text.IndexOf('&') < 0)
        {
            return text;
        }
        StringBuilder decoded = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            // An '&' with no ';' after it is copied as a plain character.
            int end = text[i] == '&' ? text.IndexOf(';', i) : -1;
            if (end < 0)
            {
                decoded.Append(text[i++]);
                continue;
            }
            string entity = text.Substring(i + 1, end - i - 1);
            switch (entity)
            {
                case "lt": decoded.Append('<'); break;
                case "gt": decoded.Append('>'); break;
                case "amp": decoded.Append('&'); break;
                case "quot": decoded.Append('"'); break;
                case "apos": decoded.Append('\''); break;
                default:
                    if (entity.StartsWith("#x"))
                    {
                        // Hex character reference: "#x41" parses as 65 and gives "A".
                        decoded.Append(char.ConvertFromUtf32(System.Convert.ToInt32(entity.Substring(2), 16)));
                    }
                    else if (entity.StartsWith("#"))
                    {
                        // Decimal character reference: "#65" also gives "A".
                        decoded.Append(char.ConvertFromUtf32(int.Parse(entity.Substring(1))));
                    }
                    else
                    {
                        // Names it doesn't recognise are kept as written, including the '&' and
                        // ';'.
                        decoded.Append(text, i, end - i + 1);
                    }
                    break;
            }
            i = end + 1;
        }
        return decoded.ToString();
    }
}
