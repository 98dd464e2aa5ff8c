/// <summary>
/// A screen that UINavigationController shows, one at a time.
/// </summary>
public class UIViewController : MonoBehaviourExt
{
    public virtual void viewWillAppear(bool animated)
    {
    }
}
