using System;

/// <summary>
/// Marks a data field that the inspector shows but does not let you edit.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute {

}
