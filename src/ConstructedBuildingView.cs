/*
 * Shows one station building as a clickable tk2d item. Initialize stores the building and its
 * station, sets the sprite, hooks the item's release event and fills the status and worker labels
 * once. Clicks are raised through OnButtonClick with the view's GameObject and the building. The
 * pool deactivation hook drops all listeners and unhooks the release handler, so a reused instance
 * starts clean and must be initialized again.
 */
using System.Linq;
using UnityEngine;

public class ConstructedBuildingView : PoolComponent, ItemInformationView
{
    public event System.Action<GameObject, object> OnButtonClick;

    [SerializeField]
    private tk2dSprite _sprite;
    [SerializeField]
    private tk2dTextMesh _workersText;
	[SerializeField]
	public tk2dTextMesh _statusText;

    private tk2dUIItem _uiItem;
    private Building _building;
    public Building Building
    {
        get { return _building; }
    }

    private Station _station;

    public void Initialize(Building building, Station station)
    {
        this._building = building;
        this._station = station;

        // Needs a tk2dUIItem on the same GameObject; it is cached so that deactivation can unhook
        // the handler later.
        _uiItem = GetComponent<tk2dUIItem>();
        _sprite.SetSprite(building.Original.SpriteName);

        _uiItem.OnReleaseUIItem += OnItemRelease;

        Refresh();
    }

    private void Refresh()
    {
		// Status precedence: construction (yellow) beats starving, which beats missing workers
		// (both red). Otherwise the label is blanked and keeps its last colour.
		if (_statusText != null)
		{
	        if (!Building.IsConstucted)
	        {
				_statusText.color = Color.yellow;
	            SetText(_statusText, "In construction");
	        }
	        else if (Building.IsStarving)
	        {
				_statusText.color = Color.red;
	            SetText(_statusText, "Starving");
	        }
	        else if (Building.NotEnouthWorkers)
	        {
				_statusText.color = Color.red;
	            SetText(_statusText, "Not enoth workers");
	        }
			else
			{
				SetText(_statusText, string.Empty);
			}
		}

        if (_workersText != null)
        {
            // The sign of Original.Workers picks the mode. Above zero counts workers living here.
            // Below zero counts workers employed here against the absolute value, so -3 with two
            // assigned gives "2/3 workers". Zero or an inactive building blanks the label.
            if (_building.IsActive && Building.Original.Workers > 0)
            {
                int count = _station.Workers.Count(x => x.LivingPlace != null && x.LivingPlace == _building);
                SetText(_workersText, "produce " + count + " workers");
            }
            else if (_building.IsActive && Building.Original.Workers < 0)
            {
                int count = _station.Workers.Count(x => x.WorkPlace != null && x.WorkPlace == _building);
                SetText(_workersText, count + "/" + (Mathf.Abs(Building.Original.Workers)) + " workers");
            }
            else
            {
                SetText(_workersText, string.Empty);
            }
        }
    }

    void OnItemRelease(tk2dUIItem tk2dUiItem)
    {
        if (OnButtonClick != null)
        {
            OnButtonClick(gameObject, _building);
        }
    }

    void SetText(tk2dTextMesh mesh, string text)
    {
        mesh.text = text;
        // Sizes the mesh's character capacity to the exact text length before Commit rebuilds it.
        mesh.maxChars = text.Length;
        mesh.Commit();
    }
    public override void OnPoolDeactivation()
    {
        OnButtonClick = null;
        if (_uiItem != null)
        {
            _uiItem.OnReleaseUIItem -= OnItemRelease;
        }
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }
}
