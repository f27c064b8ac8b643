/*
 * General response whose payload is an EmailTemplateResult of EmailTemplateOutput; it adds no
 * members.
 */
using Obmevan.Entities.Mobile.SmartSuite.EmailModels;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Emails;
using Obmevan.SmartSuite.SL.DTO;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class EmailTemplateResponseDTO : GeneralResponseDTO<EmailTemplateResult<EmailTemplateOutput>> { }
}
