/// <summary>
/// Confirmation shown after saving; Exit closes it through the close coroutine.
/// </summary>
public class SaveSuccessfullDialog : BaseInterface
{
    public void Exit()
    {
        StartCoroutine(Close());
    }
}
