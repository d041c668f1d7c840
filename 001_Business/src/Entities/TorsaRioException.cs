using System;

namespace Business.Entities
{
    /// <summary>
    /// An error with a message meant for the user; MinimalErrorDialog asks for a plain close dialog
    /// instead of the full error report.
    /// </summary>
    public class TorsaRioException : Exception
    {
        public TorsaRioException(string message) : base(message)
        {
        }

        public TorsaRioException(string message, bool minimalErrorDialog) : base(message)
        {
            MinimalErrorDialog = minimalErrorDialog;
        }

        public bool MinimalErrorDialog { get; set; }
    }
}
