using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
{
    private readonly string description;

    /// <summary>
    /// Marks the method without naming the property (ViewModel's RaisePropertyChanged).
    /// </summary>
    public NotifyPropertyChangedInvocatorAttribute()
    {
    }

    /// <summary>
    /// The description is stored unchanged and exposed as the lookup name.
    /// </summary>
    public NotifyPropertyChangedInvocatorAttribute([NotNull] string description)
    {
        this.description = description;
    }

    [CanBeNullAttribute] public string LookupName { get { return this.description; } }
}
