/*
 * Places an icon one unit above the popup point of the nearest UnitView among this object's
 * ancestors, searching at most ten levels up.
 */
using UnityEngine;

public class BuffIconPositionate : MonoBehaviour
{
    private const float offsetY = 1f;

    public GameObject Icon;

    void Start()
    {
        if (Icon != null)
        {
            Repositionate();
        }
    }

    public void Repositionate()
    {
        Transform parentTransform = transform;
        UnitView view;
        int i = 0;
        do
        {
            // The search starts at the parent, so a UnitView on this object itself is not used. It
            // throws if the object has no parent.
            parentTransform = parentTransform.parent;
            view = parentTransform.GetComponent<UnitView>();
            i++;
        } while (view == null && i < 10 && parentTransform.parent != null);

        if (view != null)
        {
            Icon.transform.position = view.PopupTransform.position + view.transform.up * offsetY;
        }
    }

    void Update()
    {
    }
}
