/*
 * Base XML tree node holding its value, node type, parent, children list and attributes indexed by
 * name.
 */
using System.Collections.Generic;

public abstract class XMLNode
{
    public string value;
    public readonly XMLNodeType type;
    public readonly XMLNode Parent;
    public readonly List<XMLNode> Children;
    public readonly Dictionary<string, XMLAttribute> AttributesMap;
	
    protected XMLNode(string value, XMLNodeType type, XMLNode parent, List<XMLNode> children, IEnumerable<XMLAttribute> attributes)
    {
        this.value = value;
        this.type = type;
        Parent = parent;
        // Stores the given list itself; XMLText appends to it.
        Children = children;
        AttributesMap = new Dictionary<string, XMLAttribute>();
        if (attributes != null)
        {
            foreach (XMLAttribute attribute in attributes)
            {
                // A repeated attribute name keeps the later value. Null attributes leave the map
                // empty.
                AttributesMap[attribute.name] = attribute;
            }
        }
    }
}
