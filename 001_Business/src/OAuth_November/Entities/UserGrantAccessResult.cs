/*
 * Carries whether the user allowed access, the returned code, and error text.
 */
namespace OAuth_November.Entities
{
    public class UserGrantAccessResult
    {
        public bool Allow { get; set; }
        public string Code { get; set; }
        public string ErrorText { get; set; }
    }
}
