/*
 * Carries the settings for one signature acceptance call: auto-complete and auto-increment flags,
 * request-type, execution and organisation ids, and a location. It also holds the receivers'
 * e-mails as one string and a list pairing each person-special id with a user-document id.
 */
using System.Collections.Generic;

namespace Obmevan.SmartSuite.SL.DTO
{
    public class AcceptSignatureRequest
    {
        public bool IsAutoCompleteEnabled { get; set; }
        public bool IsAutoIncrementEnabled { get; set; }
        public int SignAndReceiveRequestTypeId { get; set; }
        public int DocumentExecutionId { get; set; }
        public int OrganisationId { get; set; }
        public string Location { get; set; }
        public string ReceiversEmails { get; set; }
        public List<PersonsSpecials> PersonSpecials { get; set; }

        public class PersonsSpecials
        {
            public int PersonSpecialId { get; set; }
            public int UserDocumentId { get; set; }
        }
    }
}
