/// <summary>
/// Colours an InspectorNoteAttribute note can take.
/// </summary>
public enum NoteColor {
	yellow,
	pink,
	green
}
