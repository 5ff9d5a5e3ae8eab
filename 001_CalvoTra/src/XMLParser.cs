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
