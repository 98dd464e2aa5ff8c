/// <summary>
/// A popup instantiated over the current screen. Its buttons send GoToMainMenu and RestartLevel.
/// </summary>
public class PopUpBaseController : MonoBehaviourExt
{
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void GoToMainMenu()
    {
    }

    protected virtual void RestartLevel()
    {
    }
}
