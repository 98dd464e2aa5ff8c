/*
 * Screens are kept in a list used as a stack, and only the top one's GameObject is kept active.
 * SetRootViewController must come before any push, because PushViewController reads Top and an
 * empty list throws. Push and pop hide the old top first, change the list, then call Show. Show
 * activates the new top, calls viewWillAppear, plays the navigation animation when animated and
 * the screen implements UIViewControllerAnimation, and sends viewDidAppear.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stack of screens of which only the top one is active.
/// </summary>
public class UINavigationController : Singleton<UINavigationController>
{
    public enum NavigationType
    {
        Push,
        Pop
    }

    private readonly List<UIViewController> stack = new List<UIViewController>();

    private UIViewController Top
    {
        // On an empty stack this throws ArgumentOutOfRangeException.
        get { return stack[stack.Count - 1]; }
    }

    public void SetRootViewController(UIViewController controller)
    {
        // Screens already on the stack are dropped without being deactivated.
        stack.Clear();
        stack.Add(controller);
    }

    public void PushViewController(UIViewController controller, bool animated)
    {
        Top.gameObject.SetActive(false);
        stack.Add(controller);
        Show(NavigationType.Push, animated);
    }

    public void PopViewController(bool animated)
    {
        // The root is never popped.
        if (stack.Count < 2) return;
        Top.gameObject.SetActive(false);
        stack.RemoveAt(stack.Count - 1);
        Show(NavigationType.Pop, animated);
    }

    public void PopToRootViewController(bool animated)
    {
        if (stack.Count < 2) return;
        Top.gameObject.SetActive(false);
        // Only index 0 remains. Screens between the root and the top were already hidden when
        // something was pushed over them.
        stack.RemoveRange(1, stack.Count - 1);
        Show(NavigationType.Pop, animated);
    }

    /// <summary>
    /// Shows the top screen, then viewWillAppear, its animation and viewDidAppear where it has one.
    /// </summary>
    private void Show(NavigationType type, bool animated)
    {
        UIViewController controller = Top;
        controller.gameObject.SetActive(true);
        controller.viewWillAppear(animated);
        UIViewControllerAnimation animation = controller as UIViewControllerAnimation;
        if (animated && animation != null)
        {
            animation.PlayNavigationAnimation(type);
        }
        // DontRequireReceiver lets screens without a viewDidAppear method pass silently, and every
        // component on the object that has one receives it.
        controller.gameObject.SendMessage("viewDidAppear", SendMessageOptions.DontRequireReceiver);
    }
}
