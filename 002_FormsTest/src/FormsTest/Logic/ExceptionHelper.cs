using System;
using System.Text;

namespace FormsTest.Logic
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Type, message and stack trace of the exception and of each inner exception, outermost
        /// first.
        /// </summary>
        public static string GetExceptionTreeAsString(Exception ex)
        {
            var sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e != ex)
                {
                    sb.AppendLine("--- Inner exception ---");
                }
                sb.AppendLine(e.GetType().FullName + ": " + e.Message);
                sb.AppendLine(e.StackTrace);
            }
            return sb.ToString();
        }
    }
}
