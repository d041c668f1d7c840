/*
 * Pairs a timestamp with a list of SyncAction entries; both start unset.
 */
using System;
using System.Collections.Generic;
using Csla;
using System.Xml.Serialization;
using Business.Entities;

namespace FormsTest.Entities
{
    public class SyncLog
    {
        public DateTime TimeStamp;
        public List<SyncAction> Actions;
    }
}
