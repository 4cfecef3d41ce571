// Stand-in for the Blend SDK's System.Windows.Interactivity.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity;

public abstract class Behavior : DependencyObject
{
    protected DependencyObject AssociatedObject { get; private set; }

    internal void Attach(DependencyObject associatedObject)
    {
        AssociatedObject = associatedObject;
        OnAttached();
    }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }
}

public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    protected new T AssociatedObject => (T)base.AssociatedObject;
}

/// <summary>
/// Removing a behavior leaves it attached here; the Blend SDK's collection detaches it, calling
/// OnDetaching.
/// </summary>
public class BehaviorCollection(DependencyObject owner) : Collection<Behavior>
{
    protected override void InsertItem(int index, Behavior item)
    {
        base.InsertItem(index, item);
        item.Attach(owner);
    }
}

public static class Interaction
{
    public static readonly DependencyProperty BehaviorsProperty = new("Behaviors");

    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty) ?? new BehaviorCollection(obj);
        obj.SetValue(BehaviorsProperty, behaviors);
        return behaviors;
    }
}
