/*
 * Attribute carrying a note and its colour for a field; a field may carry several.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class InspectorNoteAttribute : Attribute {
	public string note;
	public NoteColor color;

	public InspectorNoteAttribute(string note, NoteColor color)
	{
		this.note = note;
		this.color = color;
	}
}
