namespace DigiBook.Controls
{
    /// <summary>
    /// One entry of Access.json.
    /// </summary>
    public class BuryingPointEntity
    {
    }
}
