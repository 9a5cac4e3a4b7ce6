/// <summary>
/// Holds only the star text that CardLite_MB shows for a memoir entry.
/// </summary>
public class DMemoir  {

    public string StarText { get; set; }
}
