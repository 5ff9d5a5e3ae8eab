/*
 * Text node that attaches itself during construction by appending to its parent's Children when a
 * parent is given. ToString returns the text.
 */
using System.Collections.Generic;

[System.Serializable]
public class XMLText : XMLNode
{
    protected XMLNode parentNode;
    protected string valueString;
	
    public XMLText(string text, XMLNode parent)
        : base(text,XMLNodeType.Text, parent,new List<XMLNode>(),new List<XMLAttribute>())
    {
        this.valueString = text;
        this.parentNode = parent;
        if (parent != null)
        {
            parent.Children.Add(this);
        }
    }
	
    public override string ToString()
    {
        return this.valueString;		
    }
}
