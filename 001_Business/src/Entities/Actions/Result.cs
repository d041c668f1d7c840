/*
 * Serializable outcome record for one action, matched to it by action_id.
 */
using System;

namespace Business.Entities.Actions
{
    [Serializable]
    public class Result
    {
        public string result_type;
        public string action_id;
        public long error_code;
        public bool retryable;
        public string new_id;
    }
}
