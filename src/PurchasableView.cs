/*
 * Shows one purchasable item as a clickable tk2d entry with its sprite, name and price. Releases
 * are forwarded through OnButtonClick with the view's GameObject and the item. Initialize needs a
 * tk2dUIItem on the same object, and the pool deactivation hook clears listeners and unhooks the
 * release handler.
 */
using UnityEngine;

public class PurchasableView : PoolComponent, ItemInformationView
{
    public event System.Action<GameObject, object> OnButtonClick;

    private tk2dUIItem _uiItem;
    private Purchasable _purchasableItem;
    public Purchasable Item
    {
        get { return _purchasableItem; }
    }

    [SerializeField]
    private tk2dSprite _sprite;
    [SerializeField]
    private tk2dTextMesh _name;
    [SerializeField]
    private tk2dTextMesh _price;

    public void Initialize(Purchasable item)
    {
        _purchasableItem = item;
        _uiItem = GetComponent<tk2dUIItem>();
        _sprite.SetSprite(_purchasableItem.SpriteName);
        
        _uiItem.OnReleaseUIItem += OnItemRelease;

        Refresh();
    }

    void Refresh()
    {
        if (_name != null)
        {
            SetText(_name, _purchasableItem.SysName);
        }

        // Only positive costs are listed, joined by ", ". Money 50 and Food 20 give "bullets: 50,
        // food: 20", Food 20 alone gives "food: 20", and no costs give an empty label.
        string priceString = string.Empty;
        if (_price != null)
        {
            if (_purchasableItem.ResourceReq.Money > 0)
            {
                priceString += "bullets: " + _purchasableItem.ResourceReq.Money;
            }
            if (_purchasableItem.ResourceReq.Food > 0)
            {
                priceString += (priceString.Length > 0 ? ", " : "") + "food: " + _purchasableItem.ResourceReq.Food;
            }

            SetText(_price, priceString);
        }
    }

    void OnItemRelease(tk2dUIItem tk2dUiItem)
    {
        if (OnButtonClick != null)
        {
            OnButtonClick(gameObject, _purchasableItem);
        }
    }

    void SetText(tk2dTextMesh mesh, string text)
    {
        mesh.text = text;
        // Capacity matches the text length so the whole string fits before Commit.
        mesh.maxChars = text.Length;
        mesh.Commit();
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }

    public override void OnPoolDeactivation()
    {
        OnButtonClick = null;
        if (_uiItem != null)
        {
            _uiItem.OnReleaseUIItem -= OnItemRelease;
        }
    }
}
