/*
 * Gives an overlay a text property and a collider switch, using a child UILabel and UISlicedSprite
 * that are found among the children the first time and then cached.
 */
using UnityEngine;

public class ItemShopOverlay : MonoBehaviour
{
    [SerializeField] private UILabel cachedLabel;
    [SerializeField] private UISlicedSprite cachedSprite;

    public static readonly string REQUIRES = "Requires ";

    public string Text
    {
        get
        {
            UILabel label = GetLabel();
            if( label != null )
            {
                return label.text;
            }
            return string.Empty;
        }

        set
        {
            // A null or empty value is ignored and leaves the overlay as it is. Otherwise GetLabel
            // has filled cachedLabel, and the whole overlay is switched on before the text is set.
            if( value != null && value != string.Empty && GetLabel() != null )
            {
                gameObject.SetActiveRecursively( true );
                cachedLabel.text = value;
            }
        }
    }

    public void ToggleCollider( bool bOn )
    {
        // The sprite must carry a BoxCollider.
        GetSprite().GetComponent<BoxCollider>().enabled = bOn;
    }

    private UILabel GetLabel()
    {
        if( cachedLabel == null )
        {
            cachedLabel = GetComponentInChildren<UILabel>();
        }

        return cachedLabel;
    }

    private UISlicedSprite GetSprite()
    {
        if( cachedSprite == null )
        {
            cachedSprite = GetComponentInChildren<UISlicedSprite>();   
        }

        return cachedSprite;
    }
}
