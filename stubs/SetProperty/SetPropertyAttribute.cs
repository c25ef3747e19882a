// Stand-in for the SetProperty attribute: names the property that the inspector sets for a field.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class SetPropertyAttribute : Attribute
{
    public string Name { get; private set; }

    public SetPropertyAttribute(string name)
    {
        Name = name;
    }
}
