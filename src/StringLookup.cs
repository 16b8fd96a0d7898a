// The program's hidden strings are not decoded here: each look-up answers its own id as text.

/// <summary>
/// Look-up of the program's string table by id.
/// </summary>
public static class StringLookup
{
    /// <summary>
    /// Answers the id itself as text, for example 30775 gives "30775".
    /// </summary>
    public static string ata(int id)
    {
        return id.ToString();
    }
}
