/*
 * Describes why an item was synchronized, either as free text or as a comparison of its
 * last-change times at Google and in Outlook, and renders that reason as a readable line through
 * ToString.
 */
using System;

namespace Business.Entities
{
    public class SyncReason
    {
        #region Private Members
        private DateTime _googleDate;
        private DateTime _outlookDate;
        /// <summary>
        /// Set only by the two date constructors; it decides whether ToString compares dates or
        /// returns the text alone.
        /// </summary>
        private bool _timeCompReason;
        private string _reasonString;
        #endregion

        #region Ctor

        public SyncReason(DateTime googleDate, DateTime outlookDate)
        {
            _timeCompReason = true;
            _googleDate = googleDate;
            _outlookDate = outlookDate;
        }

        public SyncReason(string text, DateTime googleDate, DateTime outlookDate)
        {
            _timeCompReason = true;
            _googleDate = googleDate;
            _outlookDate = outlookDate;
            _reasonString = text;
        }

        public SyncReason(string reason)
        {
            _reasonString = reason;
        }

        #endregion

        /// <summary>
        /// The side with the later date is named first, and equal dates fall into the Google
        /// branch. Text given together with dates is put in front, joined by ' - '. With the
        /// text-only constructor the text is returned as is, which may be null.
        /// </summary>
        public override string ToString()
        {
            if (_timeCompReason)
            {
                string reasonLine = "";

                if (_googleDate < _outlookDate)
                {
                    reasonLine = string.Format("Last changed in Outlook ({0:r} in Outlook vs {1:r} at Google)", _outlookDate, _googleDate);
                }
                else
                {
                    reasonLine = string.Format("Last changed at Google ({0:r} at Google vs {1:r} in Outlook)", _googleDate, _outlookDate);
                }

                if (!string.IsNullOrEmpty(_reasonString))
                {
                    return _reasonString + " - " + reasonLine;
                }

                return reasonLine;
            }
            return _reasonString;
        }

    }
}
