/*
 * Declares an internal class with no members or behavior.
 */
using Csla;
using Business.Entities;
using System.Xml.Serialization;

namespace FormsTest.Entities
{
    class SyncLogList
    {
    }
}
