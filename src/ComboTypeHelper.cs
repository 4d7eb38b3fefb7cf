public enum ComboType
{
    None,
    Wonderful,
    Excellent,
    Fantastic,
}

public static class ComboTypeHelper
{
    /// <summary>
    /// Each group of MinCombo or more steps the combo up, two steps for a group of twice that, and
    /// Fantastic is the top.
    /// </summary>
    public static ComboType GetNextCombo(ComboType current, int groupSize)
    {
        int step = (groupSize >= Settings.MinCombo * 2) ? 2 : 1;
        int next = (int)current + step;

        if (next > (int)ComboType.Fantastic)
            next = (int)ComboType.Fantastic;

        return (ComboType)next;
    }
}
