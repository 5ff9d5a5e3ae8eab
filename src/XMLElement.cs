/*
 * XML element node that links itself into its parent's children when built and finds children by
 * comparing each child's value to a given name.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class XMLElement : XMLNode
{
    protected List<XMLNode> childList;
    protected XMLNode parentNode;
    protected string valueString;

    public XMLElement(string name, XMLNode parent, List<XMLNode> children, IEnumerable<XMLAttribute> attributes)
        : base(name, XMLNodeType.Element, parent, children, attributes)
    {
        valueString = name;
        parentNode = parent;
        childList = children;

        if (parent != null)
        {
            // Adds this element to the parent's Children; the caller must not add it again.
            parent.Children.Add(this);
        }
    }

    public XMLElement(string name, XMLNode parent, List<XMLNode> children) : this(name, parent, children, null) { }
    public XMLElement(string name, XMLNode parent) : this(name, parent, new List<XMLNode>()) { }

    public ICollection<XMLNode> GetChildren(string name) 
    {
        ICollection<XMLNode> result = new List<XMLNode>(); 
        foreach(XMLNode child in Children)
        {
            // Matching uses the value field, not a separate name, and keeps every match in order.
            if(child.value == name)
            {
                result.Add(child);
            }
        } 
        return result; 
    }

    public XMLElement GetChild(string name)
    {
        // Returns null when there is no match; the cast throws if the first match is not an
        // XMLElement.
        return (XMLElement)Children.FirstOrDefault(n => n.value == name);
    }

    public bool ContainsChild(string name) { return Children.Exists(n => n.value == name); }
}
