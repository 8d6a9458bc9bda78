using UnityEngine;

/// <summary>A window that slides its Content in and is shown until its status is Closed.</summary>
public class BaseWindow : MonoBehaviour
{
    public enum Status
    {
        Opened,
        Closed
    }

    public Status WindowStatus;

    public GameObject Content;
}
