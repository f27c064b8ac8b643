using System.Collections.Generic;
using Obmevan.SmartSuite.Core.Entities.Documents;

namespace Obmevan.Entities.Mobile.SmartSuite.Documents
{
    /// <summary>
    /// Reply to GetAllDocumentsPerRequest: the documents found for the materials and vendors.
    /// </summary>
    public class GetDocumentsResponce
    {
        public List<Document> Documents { get; set; }
    }
}
