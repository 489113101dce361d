namespace EksportDokument
{
    /// <summary>
    /// Delivery address of a document; no writer reads a member of it yet.
    /// </summary>
    public class PzAdresDO
    {
    }
}
