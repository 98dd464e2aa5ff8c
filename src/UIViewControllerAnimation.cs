/// <summary>
/// Screens that animate; UINavigationController calls this on animated push or pop.
/// </summary>
public interface UIViewControllerAnimation
{
    void PlayNavigationAnimation(UINavigationController.NavigationType type);
}
