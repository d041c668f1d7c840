namespace FormsTest.Entities
{
    /// <summary>
    /// Outlook releases told apart by the major number of Application.Version (14, 12, 11).
    /// </summary>
    public enum OutlookVersion
    {
        Outlook2003,
        Outlook2007,
        Outlook2010
    }
}
