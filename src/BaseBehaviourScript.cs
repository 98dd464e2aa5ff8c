/// <summary>
/// A screen that the main menu pushes; its back button calls GoToMainMenu.
/// </summary>
public class BaseBehaviourScript : UIViewController
{
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public void GoToMainMenu()
    {
        UINavigationController.Instance.PopViewController(true);
    }
}
