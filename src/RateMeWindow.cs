/// <summary>
/// Every rating choice simply closes the window through the back action.
/// </summary>
public class RateMeWindow : BaseInterface
{
    //buttons
    private void ButtonClickYes()
    {
        OnButtonBackPush();
    }

    private void ButtonClickLater()
    {
        OnButtonBackPush();
    }

    private void ButtonClickNo()
    {
        OnButtonBackPush();
    }
}
