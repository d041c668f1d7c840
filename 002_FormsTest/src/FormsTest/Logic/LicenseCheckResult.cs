namespace FormsTest.Logic
{
    /// <summary>
    /// Outcome of one licence check. The Failed values mean the server could not be asked; within
    /// the grace window a licence valid before stays valid.
    /// </summary>
    public enum LicenseCheckResult
    {
        Valid,
        Invalid,
        FailedWithinWindow,
        FailedOutsideWindow
    }

    internal delegate void LicenseCheckCompletedEventHandler(LicenseCheckEventArgs e);
}
