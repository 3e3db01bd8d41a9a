using System;

// Inspector divider between groups of fields.
[Serializable]
public class Separator {
}
