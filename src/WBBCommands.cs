/// <summary>
/// An enumeration with no named members; its values come only from casts or defaults.
/// </summary>
public enum WBBCommands {
}
