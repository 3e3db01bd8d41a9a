using System;

// Shown in the inspector but not editable.
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute {
}
