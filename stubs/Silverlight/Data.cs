// Stand-in for Silverlight 4's System.Windows.Data: Binding and its engine.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace System.Windows.Data;

/// <summary>
/// Silverlight also has OneTime, which this stub lacks.
/// </summary>
public enum BindingMode
{
    OneWay,
    TwoWay
}

public class Binding
{
    public PropertyPath Path { get; set; }
    public BindingMode Mode { get; set; }
}

internal class BindingExpression
{
    private static readonly List<BindingExpression> all = new();
    private readonly FrameworkElement target;
    private readonly PropertyInfo property;
    private readonly Binding binding;
    private readonly Match path;
    private object source;
    private bool busy;

    internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
    {
        this.target = target;
        this.property = property;
        this.binding = binding;
        // Only one property name with an optional index is read here, unlike Silverlight's
        // Binding, which also follows dotted paths.
        path = Regex.Match(binding.Path?.Path ?? "", @"^(\w*)(?:\[(\d+)\])?$");
        all.Add(this);
        Attach();
    }

    private string Name => path.Groups[1].Value;

    internal static void Refresh()
    {
        foreach (BindingExpression expression in all)
        {
            expression.Attach();
        }
    }

    internal static void WriteBack(FrameworkElement target, string property)
    {
        foreach (BindingExpression e in all)
        {
            if (e.target == target && e.property.Name == property && e.binding.Mode == BindingMode.TwoWay && !e.busy)
            {
                e.busy = true;
                e.source.GetType().GetProperty(e.Name).SetValue(e.source, e.property.GetValue(target));
                e.busy = false;
            }
        }
    }

    private void Attach()
    {
        if (target.DataContext != source)
        {
            source = target.DataContext;
            if (source is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (sender, e) =>
                {
                    if (sender == source && e.PropertyName == Name)
                    {
                        Update();
                    }
                };
            }
            Update();
        }
    }

    private void Update()
    {
        object value = source;
        if (value != null && Name != "")
        {
            value = value.GetType().GetProperty(Name).GetValue(value);
        }
        if (value != null && path.Groups[2].Success)
        {
            value = ((IList)value)[int.Parse(path.Groups[2].Value)];
        }
        bool wasBusy = busy;
        busy = true;
        property.SetValue(target, value);
        busy = wasBusy;
    }
}
