using System;

// Script execution order of a MonoBehaviour (lower runs first).
[AttributeUsage(AttributeTargets.Class)]
public class ScriptOrderAttribute : Attribute {
	public int order;

	public ScriptOrderAttribute(int order)
	{
		this.order = order;
	}
}
